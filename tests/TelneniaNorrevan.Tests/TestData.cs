using System;
using System.Linq;
using System.Web;
using Npgsql;
using Telnenia.Norrevan.Api.Extension;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.UserModule.Business;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using Xunit;

// The factories and maps are registered once per process, as at the API's start, not by parallel classes.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Telnenia.Norrevan.Tests
{
    /// <summary>
    /// Rows the tests insert; every login is new, so runs against the same database do not meet.
    /// </summary>
    public static class TestData
    {
        public const string Password = "segredo1";

        public static string NewLogin()
        {
            return "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// A client of its own; its schema is that of client 42, so client-schema jobs have tables.
        /// </summary>
        public static Client CreateClient(int expiresInDays = 30)
        {
            using (new RequestContext())
            {
                var client = new Client { Name = "Cliente " + NewLogin(), Plan = "trial", Scheme = "gcclient42", Expires = DateTime.Today.AddDays(expiresInDays) };
                new SystemRepository().Save(client);
                return client;
            }
        }

        /// <summary>
        /// Client 42, whose schema gcclient42 holds the client tables; created when missing.
        /// </summary>
        public static Client Client42()
        {
            Scalar("INSERT INTO norrevan.clients (id, clientname, plan, clientscheme, maps_max, expires) VALUES (42, 'Cliente 42', 'trial', 'gcclient42', 1000, now() + interval '1 year') ON CONFLICT (id) DO NOTHING");
            using (new RequestContext())
            {
                return new SystemRepository().Get<Client>(42);
            }
        }

        public static User CreateUser(Client client, string role = "user", string email = null)
        {
            using (new RequestContext())
            {
                var login = NewLogin();
                var user = new User
                {
                    Name = login,
                    Login = login,
                    Role = role,
                    Password = UserBus.CreatePasswordHash(login, Password),
                    Client = client,
                    Email = email ?? login + "@exemplo.com"
                };
                new SystemRepository().Save(user);
                return user;
            }
        }

        /// <summary>
        /// Runs the job, in a request of its own signed in as the user, on the bus made for the user.
        /// </summary>
        public static T As<TBus, T>(User user, Func<User, TBus> bus, Func<TBus, T> job)
        {
            using (new RequestContext())
            {
                HttpContext.Current.User = new NorrevanPrincipal(new SystemRepository().Get<User>(user.Id));
                return job(bus(user));
            }
        }

        public static void As<TBus>(User user, Func<User, TBus> bus, Action<TBus> job)
        {
            As(user, bus, b => { job(b); return 0; });
        }

        /// <summary>
        /// The first error code of a job that must throw, as the InvalidRequestFilter would answer it.
        /// </summary>
        public static string Error<TBus>(User user, Func<User, TBus> bus, Action<TBus> job)
        {
            return As(user, bus, b =>
            {
                Assert.ThrowsAny<Exception>(() => job(b));
                return Validation.Errors.First().Code;
            });
        }

        public static object Scalar(string sql, params NpgsqlParameter[] parameters)
        {
            using (new RequestContext())
            using (var connection = new NpgsqlConnection(EnvironmentSettings.GetConnectionString()))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                command.Parameters.AddRange(parameters);
                return command.ExecuteScalar();
            }
        }
    }
}
