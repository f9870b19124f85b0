namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// Request body for setting a new password using a code from a reset request.
    /// </summary>
    public class ResetPasswordParams
    {
        public string Code { get; set; }
        public string Password { get; set; }
    }
}
