using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using Npgsql;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Extension.SecurityModule;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.UserModule.Business;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class AuthenticationTests
    {
        /// <summary>
        /// Pickup folder that MailTo reads, created by the test that expects mail.
        /// </summary>
        private const string MailFolder = "/tmp/norrevan-mail";

        private static string Login(string login, string password = TestData.Password, string app = "webapp")
        {
            // Each login gets its own RequestContext. Changes are committed when the context
            // closes, so the SQL checks that follow see the session rows.
            using (new RequestContext())
            {
                return new AuthenticationBus().DoLogin(login, password, app, "5.5");
            }
        }

        /// <summary>
        /// The first error code of a refused login, as the InvalidRequestFilter would answer it.
        /// </summary>
        private static string LoginError(string login, string password = TestData.Password, string app = "webapp")
        {
            using (new RequestContext())
            {
                // DoLogin throws on refusal. The error codes are read right after, while the same
                // context is still open.
                Assert.ThrowsAny<Exception>(() => new AuthenticationBus().DoLogin(login, password, app, "5.5"));
                return Validation.Errors.First().Code;
            }
        }

        private static DateTime SessionExpires(string sessionId)
        {
            return (DateTime)TestData.Scalar("SELECT expires FROM norrevan.sessions WHERE sessionid = @id", new NpgsqlParameter("id", sessionId));
        }

        /// <summary>
        /// The body of the newest message delivered to the pickup folder for that address.
        /// </summary>
        private static string MailTo(string email)
        {
            // Files are ordered by write time and the last one naming the address is taken, so
            // older mail in the folder is skipped. The address match ignores case.
            var message = new DirectoryInfo(MailFolder).GetFiles().OrderBy(f => f.LastWriteTimeUtc).Select(f => File.ReadAllText(f.FullName))
                .Last(text => text.IndexOf("To: " + email, StringComparison.OrdinalIgnoreCase) >= 0);
            // The headers end at the first CRLF CRLF, and +4 skips it. The whole body is then
            // decoded as one Base64 block of UTF-8.
            var body = message.Substring(message.IndexOf("\r\n\r\n") + 4);
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(body));
        }

        [Fact]
        public void DoLoginCreatesASessionAndExpiresTheEarlierOnes()
        {
            var user = TestData.CreateUser(TestData.CreateClient());

            // Uppercasing the login checks that the login match ignores case. A desktop session
            // lasts more than 11 hours.
            var first = Login(user.Login.ToUpper(), app: "desktop");
            Assert.True(SessionExpires(first) > DateTime.Now.AddHours(11));

            var second = Login(user.Login, app: "webapp");
            Assert.NotEqual(first, second);
            // A webapp login expires the earlier desktop session.
            Assert.True(SessionExpires(first) <= DateTime.Now);
            Assert.True(SessionExpires(second) > DateTime.Now);

            var sync = Login(user.Login, app: "sync");
            // A sync login leaves the earlier webapp session open.
            Assert.True(SessionExpires(second) > DateTime.Now);
            Assert.True(SessionExpires(sync) > DateTime.Now);
        }

        [Fact]
        public void DoLoginRefusals()
        {
            var client = TestData.CreateClient();
            var user = TestData.CreateUser(client);
            var publicUser = TestData.CreateUser(client, "public");

            Assert.Equal("GC_INVALID_LOGIN_OR_PASSWORD", LoginError(user.Login, "errada1"));
            Assert.Equal("GC_INVALID_LOGIN_OR_PASSWORD", LoginError(TestData.NewLogin()));
            // A public user is refused on webapp but allowed on webmap (last line), and a plain
            // user is refused on webmap.
            Assert.Equal("GC_USER_NOT_AUTHORIZED", LoginError(publicUser.Login, app: "webapp"));
            Assert.Equal("GC_USER_NOT_AUTHORIZED", LoginError(user.Login, app: "webmap"));
            // "tablet" is not a known app, which gives a different code than an app the user may
            // not use.
            Assert.Equal("GC_INVALID_APP", LoginError(user.Login, app: "tablet"));
            Assert.NotNull(Login(publicUser.Login, app: "webmap"));
        }

        [Fact]
        public void DoLoginOfAClientExpiredMoreThanFiveDays()
        {
            // Six days past expiry blocks the client, while five days, on the last line, still
            // lets a user in.
            var client = TestData.CreateClient(-6);
            Assert.Equal("GC_CLIENT_BLOCKED", LoginError(TestData.CreateUser(client).Login));
            Assert.Equal("GC_CLIENT_UNAVAILABLE", LoginError(TestData.CreateUser(client, "public").Login, app: "webmap"));

            var admin = TestData.CreateUser(client, "admin");
            // The admin of a blocked client may still use webapp but not mobile or mission.
            Assert.NotNull(Login(admin.Login, app: "webapp"));
            Assert.Equal("GC_CLIENT_BLOCKED", LoginError(admin.Login, app: "mobile"));
            Assert.Equal("GC_CLIENT_BLOCKED", LoginError(admin.Login, app: "mission"));

            Assert.NotNull(Login(TestData.CreateUser(TestData.CreateClient(-5)).Login));
        }

        [Fact]
        public void DoLogoffEndsThePrincipalOfTheSession()
        {
            var user = TestData.CreateUser(TestData.CreateClient());
            var session = Login(user.Login);

            using (new RequestContext())
            {
                var principal = (NorrevanPrincipal)new NorrevanPrincipalCreator().ObterPrincipalFromSession(session);
                Assert.Equal(user.Id, principal.User.Id);
                Assert.Equal("gcclient42", principal.Scheme);
                Assert.Equal(session, principal.Session);
                // An unknown or empty session id gives null instead of throwing.
                Assert.Null(new NorrevanPrincipalCreator().ObterPrincipalFromSession(Guid.NewGuid().ToString()));
                Assert.Null(new NorrevanPrincipalCreator().ObterPrincipalFromSession(""));
            }

            using (new RequestContext())
            {
                new AuthenticationBus().DoLogoff(session);
            }

            // Logoff expires the row, so a later context finds no principal for it.
            Assert.True(SessionExpires(session) <= DateTime.Now);
            using (new RequestContext())
            {
                Assert.Null(new NorrevanPrincipalCreator().ObterPrincipalFromSession(session));
            }
        }

        [Fact]
        public void ForgottenLoginAndPasswordAreMailedAndThePasswordReset()
        {
            Directory.CreateDirectory(MailFolder);
            var client = TestData.CreateClient();
            var email = TestData.NewLogin() + "@exemplo.com";
            var user = TestData.CreateUser(client, email: email);
            // Both users share the address, so the single mail must list both logins.
            var other = TestData.CreateUser(client, email: email);

            using (new RequestContext())
            {
                new AuthenticationBus().ForgotLogin(email.ToUpper());
            }
            var logins = MailTo(email);
            Assert.Contains(user.Login, logins);
            Assert.Contains(other.Login, logins);

            using (new RequestContext())
            {
                new AuthenticationBus().ForgotPassword(user.Login);
            }
            var firstCode = (string)TestData.Scalar("SELECT code FROM norrevan.resetpasswordrequests WHERE userid = @id AND NOT expired", new NpgsqlParameter("id", user.Id));
            using (new RequestContext())
            {
                new AuthenticationBus().ForgotPassword(user.Login);
            }
            // A second request replaces the pending code. Only one row stays not expired, and the
            // first code stops validating and resetting.
            var code = (string)TestData.Scalar("SELECT code FROM norrevan.resetpasswordrequests WHERE userid = @id AND NOT expired", new NpgsqlParameter("id", user.Id));
            Assert.NotEqual(firstCode, code);
            // Codes are 20 characters long.
            Assert.Equal(20, code.Length);
            Assert.Contains(code, MailTo(email));

            using (new RequestContext())
            {
                var bus = new AuthenticationBus();
                Assert.False(bus.ValidateCode(firstCode));
                Assert.True(bus.ValidateCode(code));
                Assert.False(bus.ResetPassword(firstCode, "novasenha"));
                Assert.True(bus.ResetPassword(code, "novasenha"));
            }

            // The new password works, the old one is refused, and the used code no longer
            // validates.
            Assert.NotNull(Login(user.Login, "novasenha"));
            Assert.Equal("GC_INVALID_LOGIN_OR_PASSWORD", LoginError(user.Login));
            using (new RequestContext())
            {
                Assert.False(new AuthenticationBus().ValidateCode(code));
                new AuthenticationBus().ForgotPassword(user.Login);
            }
            // Only the date is moved back a day, the expired flag stays false, yet the code is
            // refused. Validity depends on the date as well.
            var oldCode = (string)TestData.Scalar("UPDATE norrevan.resetpasswordrequests SET expireddate = now() - interval '1 day' WHERE userid = @id AND NOT expired RETURNING code", new NpgsqlParameter("id", user.Id));
            using (new RequestContext())
            {
                Assert.False(new AuthenticationBus().ValidateCode(oldCode));
                Assert.False(new AuthenticationBus().ResetPassword(oldCode, "outrasenha"));
            }
        }

        [Fact]
        public void TicketCarriesLoginAndDataUntilDestroyed()
        {
            HttpCookie cookie;
            using (new RequestContext())
            {
                TicketManager.CreateTicket("maria", "42;admin");
                cookie = HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName];
            }

            using (new RequestContext())
            {
                // The cookie written to the first response is sent on the next request, as a
                // browser would.
                HttpContext.Current.Request.Cookies.Add(cookie);
                var ticket = TicketManager.ObterTicket();
                Assert.Equal("maria", ticket.Name);
                Assert.Equal("42;admin", ticket.UserData);

                TicketManager.DestroyTicket();
                var signedOut = HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName];
                // Destroying the ticket writes the cookie with an expiry in the past.
                Assert.True(signedOut.Expires < DateTime.Now);
            }

            using (new RequestContext())
            {
                // A request without the cookie has no ticket.
                Assert.Null(TicketManager.ObterTicket());
            }
        }

        [Fact]
        public void SessionProviderCommitsAtCloseAndUndoesOnRollback()
        {
            var user = TestData.CreateUser(TestData.CreateClient());

            using (new RequestContext())
            {
                var repository = new SystemRepository();
                repository.Get<User>(user.Id).UserDescription = "desfeito";
                repository.Save(repository.Get<User>(user.Id), true);
                // Even a saved change is undone when RollbackTransactions runs before the context
                // closes.
                SessionProvider.RollbackTransactions();
            }
            using (new RequestContext())
            {
                var repository = new SystemRepository();
                Assert.Null(repository.Get<User>(user.Id).UserDescription);
                // Changed but never saved, yet committed when the context closes, as the raw SQL
                // check confirms.
                repository.Get<User>(user.Id).UserDescription = "gravado";
            }
            Assert.Equal("gravado", TestData.Scalar("SELECT userdescription FROM norrevan.users WHERE id = @id", new NpgsqlParameter("id", user.Id)));

            var other = TestData.CreateUser(TestData.CreateClient());
            using (new RequestContext())
            {
                // Another user's login makes the commit fail. CloseSessions must throw and still
                // leave both the system and the client session closed.
                new SystemRepository().Get<User>(user.Id).Login = other.Login;
                // Creating a ClientRepository for 42 opens the "gcclient42" session checked below.
                new ClientRepository(42);
                var system = SessionProvider.GetSession("norrevan");
                var client = SessionProvider.GetSession("gcclient42");
                Assert.ThrowsAny<Exception>(() => SessionProvider.CloseSessions());
                Assert.False(system.IsOpen);
                Assert.False(client.IsOpen);
            }
        }
    }
}
