namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// Login request body; App is a session app name such as those listed in SessionApp.
    /// </summary>
    public class AuthenticationParams
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string App { get; set; }
        public string ApiVersion { get; set; }
    }
}
