using System.Reflection;
using AutoMapper;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Model.BillingModule.Entities;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Model.DataModule
{
    /// <summary>
    /// Passes null as the schema, unlike ClientRepository; holds the maps for system-wide clients,
    /// users and billing.
    /// </summary>
    public class SystemRepository : Repository
    {
        public SystemRepository() : base(null)
        {

        }
        
        /// <summary>
        /// These must also be registered before mapping. ClientSTO and UserSTO are produced one way
        /// only and never map back.
        /// </summary>
        public static void RegisterMappings()
        {
            Mapper.CreateMap<Client, ClientDTO>();
            Mapper.CreateMap<Client, ClientSTO>();
            Mapper.CreateMap<ClientDTO, Client>();
            Mapper.CreateMap<User, UserSTO>();
            Mapper.CreateMap<User, UserDTO>();
            Mapper.CreateMap<UserDTO, User>();
            Mapper.CreateMap<Billing, BillingDTO>();
            Mapper.CreateMap<BillingDTO, Billing>();
        }

        protected override Assembly GetAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }
    }
}
