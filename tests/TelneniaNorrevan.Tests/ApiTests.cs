extern alias SyncLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Npgsql;
using SyncLib::Telnenia.Norrevan.Sync.Lib;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    /// <summary>
    /// Through the API that test.sh starts on http://127.0.0.1:7664.
    /// </summary>
    public class ApiTests
    {
        private const string Api = "http://127.0.0.1:7664/api/";
        private static readonly HttpClient Http = new HttpClient();

        private static JObject Post(string path, string json)
        {
            // A null json sends no body, which the logoff and validation tests rely on.
            var content = json == null ? null : new StringContent(json, Encoding.UTF8, "application/json");
            var response = Http.PostAsync(Api + path, content).Result;
            // Failures still come back as 200. They show up only as Success = false in the JSON
            // body, so both helpers check the status and leave Success to the caller.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private static string Get(string path)
        {
            var response = Http.GetAsync(Api + path).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void LoginSessionAndLogoffOverHttp()
        {
            var user = TestData.CreateUser(TestData.Client42());
            var login = Post("Authentication/Login", "{\"Login\":\"" + user.Login + "\",\"Password\":\"" + TestData.Password + "\",\"App\":\"sync\",\"ApiVersion\":\"5.5\"}");
            Assert.True((bool)login["Success"]);
            var session = (string)login["Content"];

            var info = JObject.Parse(Get("Session/Get?session=" + session));
            Assert.Equal(user.Login, (string)info["Content"]["User"]["Login"]);
            Assert.Equal(42, (int)info["Content"]["Client"]["Id"]);
            Assert.Equal(session, (string)info["Content"]["SessionId"]);

            Assert.True((bool)Post("Authentication/Logoff?session=" + session, null)["Success"]);
            var after = JObject.Parse(Get("Session/Get?session=" + session));
            Assert.False((bool)after["Success"]);
            // After logoff the same session id is refused with GC_USER_NOT_AUTHORIZED rather than
            // reported as unknown.
            Assert.Equal("GC_USER_NOT_AUTHORIZED", (string)after["Content"][0]["Code"]);
        }

        [Fact]
        public void SyncManagerSignsInOnlyUsersOfItsClients()
        {
            var user = TestData.CreateUser(TestData.Client42());
            // The id returned is the client of the user, 42 here.
            Assert.Equal(42, SyncManager.VerifyAuthenticationParams(user.Login, TestData.Password).Result);
            Assert.True(SyncManager.Authenticate(user.Login, TestData.Password).Result);

            var wrong = Assert.Throws<AggregateException>(() => SyncManager.VerifyAuthenticationParams(user.Login, "errada1").Result);
            // The inner exception is matched by type name only.
            Assert.Equal("WebAPIException", wrong.InnerException.GetType().Name);
            Assert.Equal("GC_INVALID_LOGIN_OR_PASSWORD", wrong.InnerException.Message);

            var other = TestData.CreateUser(TestData.CreateClient());
            // The password is right here; the refusal comes because the user belongs to a client
            // other than 42.
            var refused = Assert.Throws<AggregateException>(() => SyncManager.VerifyAuthenticationParams(other.Login, TestData.Password).Result);
            Assert.Equal("Usuário não autorizado ao PhotoView!", refused.InnerException.Message);
        }

        [Fact]
        public void SyncManagerCreatesAPointOfItsLayer()
        {
            var user = TestData.CreateUser(TestData.Client42());
            Assert.True(SyncManager.Authenticate(user.Login, TestData.Password).Result);

            // The longitude uses a decimal comma and the date is dd/MM/yyyy. They are expected to
            // be stored as -46.63 and 2026-12-14, with "Ambulante" resolving to feature 1614.
            var ids = SyncManager.CreateNorrevanPoint("-46,63", "-23.55", "Ambulante", new List<object> { "14/12/2026", "vendedor" }, 42).Result;

            Assert.Equal(1614, ids[0]);
            Assert.Equal("POINT(-46.63 -23.55)|vendedor|2026-12-14", TestData.Scalar(
                "SELECT ST_AsText(the_geom) || '|' || textcol01 || '|' || datecol01 FROM gcclient42.featurerows WHERE featureid = 1614 AND featurerowid = @r",
                new NpgsqlParameter("r", ids[1])));

            var file = Path.GetTempFileName();
            // Sixteen fresh random bytes make the stored file recognisable when it is read back.
            var bytes = Guid.NewGuid().ToByteArray();
            File.WriteAllBytes(file, bytes);

            Assert.Equal("OK", SyncManager.UploadPhoto(ids, file, "foto1").Result);

            // One upload raises photocount from 0 to 1.
            Assert.Equal(1, TestData.Scalar("SELECT photocount FROM gcclient42.featurerows WHERE featureid = 1614 AND featurerowid = @r",
                new NpgsqlParameter("r", ids[1])));
            // The photo name gets ".jpg" appended: "foto1" becomes foto1.jpg.
            var key = (string)TestData.Scalar("SELECT filepath FROM gcclient42.photos WHERE feature = @f AND rowid = @r AND filename = 'foto1.jpg'",
                new NpgsqlParameter("f", ids[0]), new NpgsqlParameter("r", ids[1]));
            using (new RequestContext())
            {
                Assert.Equal(bytes, new StorageTests.Storage().GetFile(key).ToArray());
            }

            // UploadPhoto takes no credentials and relies on the session that Authenticate opened.
            // Expiring it in the table must make the next upload fail.
            TestData.Scalar("UPDATE norrevan.sessions SET expires = now() - interval '1 day' WHERE userlogin = @l", new NpgsqlParameter("l", user.Login));
            var refused = Assert.Throws<AggregateException>(() => SyncManager.UploadPhoto(ids, file, "foto2").Result);
            Assert.Equal("GC_USER_NOT_AUTHORIZED", refused.InnerException.Message);
        }

        [Fact]
        public void RequestWithoutBodyGetsTheValidationAnswer()
        {
            var answer = Post("Authentication/Login", null);
            Assert.False((bool)answer["Success"]);
            Assert.Equal("GC_ATTRIBUTE_REQUIRED", (string)answer["Content"][0]["Code"]);
        }

        [Fact]
        public void AppVersionAnswersBareText()
        {
            // The sync version is bare text, not JSON. An app with no version still answers 200
            // with an empty body.
            Assert.Equal("5.5.1.5289", Get("Misc/AppVersion/sync"));
            Assert.Contains("<version>5.5.0</version>", Get("Misc/AppVersion/desktop"));
            Assert.Equal("", Get("Misc/AppVersion/tablet"));
        }

        [Fact]
        public void DescriptionListsTheRoutedActions()
        {
            var description = JObject.Parse(Get("Documentation/Get"));
            Assert.Contains(description["Controllers"], c => (string)c["Name"] == "Authentication"
                && c["Actions"].Any(a => (string)a["Name"] == "Login" && (string)a["Method"] == "POST"));
            var postman = JObject.Parse(Get("Documentation/Postman"));
            // The Postman export keeps the route template {id} unfilled.
            Assert.Contains(postman["requests"], r => ((string)r["url"]).EndsWith("api/Misc/AppVersion/{id}"));
        }
    }
}
