/*
 * Account fields only; unlike UserDTO it leaves out datum, units and coordinate formats.
 */
namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// User without password, client or display preferences.
    /// </summary>
    public class UserSTO
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Login { get; set; }

        public string Role { get; set; }

        public string UserDescription { get; set; }

        public string UserGroup { get; set; }

        public string Email { get; set; }
    }
}
