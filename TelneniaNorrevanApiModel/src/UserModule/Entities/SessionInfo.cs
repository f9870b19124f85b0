using AutoMapper;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;

namespace Telnenia.Norrevan.Api.Model.UserModule.Entities
{
    /// <summary>
    /// Session data sent to clients: the user and client mapped to DTOs plus the session token.
    /// </summary>
    public class SessionInfo
    {
        public UserDTO User { get; set; }
        public ClientDTO Client { get; set; }

        public string SessionId { get; set; }

        public SessionInfo(User user)
        {
            User = Mapper.Map<User, UserDTO>(user);
            // Client stays null when mapping user.Client fails, for example when the user has no
            // client.
            try
            {
                Client = Mapper.Map<Model.ClientModule.Entities.Client, ClientDTO>(user.Client);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Parameterless constructor for serializers; all properties stay null.
        /// </summary>
        public SessionInfo()
        {
        }
    }
}
