using System;
using System.Linq;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class ValidationTests
    {
        private static string[] Codes()
        {
            return Validation.Errors.Select(e => e.Code + ":" + e.Detail).ToArray();
        }

        [Fact]
        public void RequiredTreatsBlankStringsAsMissing()
        {
            using (new RequestContext())
            {
                // A whitespace-only string counts as missing.
                Validation.ValidateRequired("login", "  ");
                Validation.ValidateRequired("app", null);
                Validation.ValidateRequired("senha", "x");
                // 0 counts as present; only null and blank strings are reported.
                Validation.ValidateRequired("id", 0);
                Assert.Equal(new[] { "GC_ATTRIBUTE_REQUIRED:login", "GC_ATTRIBUTE_REQUIRED:app" }, Codes());
            }
        }

        [Fact]
        public void LoginMustStartWithALetterAndNotRepeatSeparators()
        {
            using (new RequestContext())
            {
                Validation.ValidateLogin("jo.ao");
                Validation.ValidateLogin("joão_1");
                Assert.True(Validation.Valid);
                // These fail for a repeated separator, a leading digit, being too short, and null.
                foreach (var login in new[] { "a..b", "1ab", "ab", null })
                {
                    // Errors accumulate within a request context, so each case starts from an
                    // empty list.
                    Validation.Errors.Clear();
                    Validation.ValidateLogin(login);
                    Assert.Equal(new[] { "GC_ATTRIBUTE_INVALID:login" }, Codes());
                }
                Assert.True(Validation.IsWebmapLogin("webmap12"));
                Assert.False(Validation.IsWebmapLogin("webmail12"));
            }
        }

        [Fact]
        public void EmailPasswordAndApiVersionRules()
        {
            using (new RequestContext())
            {
                Validation.ValidateEmail("ana.silva@exemplo.com.br");
                Validation.ValidatePassword("123456");
                Validation.ValidateApiVersion("5.5");
                Assert.Empty(Codes());

                Validation.ValidateEmail("ana@exemplo");
                Validation.ValidatePassword("12345");
                Validation.ValidateApiVersion("5.4");
                // An API version below 5.5 reports an upgrade error with an empty detail.
                Assert.Equal(new[] { "GC_ATTRIBUTE_INVALID:email", "GC_ATTRIBUTE_INVALID:password", "GC_UPGRADE_REQUIRED:" }, Codes());
            }
        }
    }
}
