using System;
using Npgsql;
using Telnenia.Norrevan.Api.Extension;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.UserModule.Business;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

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
