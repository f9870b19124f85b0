namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// User as exposed by the API: the account and its display preferences, without password or
    /// client.
    /// </summary>
    public class UserDTO
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Login { get; set; }

        public string Role { get; set; }

        public string Datum { get; set; }

        public string UnitDistance { get; set; }

        public string UnitPerimeter { get; set; }

        public string UnitArea { get; set; }

        public string CoordinateFormat { get; set; }

        public string CoordinateInitialFormat { get; set; }

        public bool UseNSEWFormat { get; set; }

        public string AzimutFormat { get; set; }

        public string UserDescription { get; set; }

        public string UserGroup { get; set; }

        public string Email { get; set; }
    }
}
