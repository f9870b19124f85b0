using System.Reflection;
using AutoMapper;
using Telnenia.Norrevan.Api.Extension.DataModule;
using Telnenia.Norrevan.Api.Model.BillingModule.Entities;
using Telnenia.Norrevan.Api.Model.BookmarkModule.Entities;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.FeatureModule.Entities;
using Telnenia.Norrevan.Api.Model.FileModule.Entities;
using Telnenia.Norrevan.Api.Model.FormTemplateModule.Entities;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;
using Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities;
using Telnenia.Norrevan.Api.Model.MapServiceModule.Entities;
using Telnenia.Norrevan.Api.Model.LinkModule.Entities;
using Telnenia.Norrevan.Api.Model.PhotoModule.Entities;
using Telnenia.Norrevan.Api.Model.PrintLayoutModule.Entities;
using Telnenia.Norrevan.Api.Model.ScenarioModule.Entities;
using Telnenia.Norrevan.Api.Model.StyleModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Model.DataModule
{
    /// <summary>
    /// Repository bound to one client's schema; it also holds the AutoMapper maps for per-client
    /// entities.
    /// </summary>
    public class ClientRepository : Repository
    {
        private readonly int _clientId;

        /// <summary>
        /// The schema is "gcclient" followed by the id, e.g. client 42 uses schema gcclient42.
        /// </summary>
        public ClientRepository(int clientId) : base("gcclient" + clientId)
        {
            _clientId = clientId;
        }

        /// <summary>
        /// Takes the schema name as given. ClientId then stays 0, because the id is never parsed
        /// from the name.
        /// </summary>
        public ClientRepository(string schema) : base(schema)
        {
        }

        public int ClientId
        {
            get { return _clientId;  }
        }
        
        /// <summary>
        /// Registers maps on AutoMapper's static Mapper, so this must run before any Mapper.Map
        /// call on these types. Each direction needs its own CreateMap. A type pair with only one
        /// line can be mapped only in that direction, and mapping the other way fails.
        /// </summary>
        public static void RegisterMappings()
        {
            // STO maps here go one way only, from entity to STO. Permission is the exception and
            // maps both ways.
            Mapper.CreateMap<Scenario, ScenarioSTO>();

            Mapper.CreateMap<Scenario, ScenarioDTO>();
            Mapper.CreateMap<ScenarioDTO, Scenario>();

            Mapper.CreateMap<WebMap, WebMapDTO>();
            Mapper.CreateMap<WebMapDTO, WebMap>();

            Mapper.CreateMap<Permission, PermissionSTO>();
            Mapper.CreateMap<PermissionSTO, Permission>();

            Mapper.CreateMap<Feature, FeatureDTO>();
            Mapper.CreateMap<FeatureDTO, Feature>();

            Mapper.CreateMap<Feature, FeatureSTO>();

            Mapper.CreateMap<FeatureColumn, FeatureColumnDTO>();
            Mapper.CreateMap<FeatureColumnDTO, FeatureColumn>();

            Mapper.CreateMap<FeatureTemplateFolder, FeatureTemplateFolderDTO>();
            Mapper.CreateMap<FeatureTemplateFolderDTO, FeatureTemplateFolder>();

            Mapper.CreateMap<Style, StyleDTO>();
            Mapper.CreateMap<StyleDTO, Style>();

            Mapper.CreateMap<StyleCategory, StyleCategoryDTO>();
            Mapper.CreateMap<StyleCategory, StyleCategorySTO>();
            Mapper.CreateMap<StyleCategoryDTO, StyleCategory>();

            Mapper.CreateMap<MapService, MapServiceDTO>();
            Mapper.CreateMap<MapService, MapServiceSTO>();
            Mapper.CreateMap<MapServiceDTO, MapService>();

            Mapper.CreateMap<MapServiceItem, MapServiceItemDTO>();
            Mapper.CreateMap<MapServiceItemDTO, MapServiceItem>();

            Mapper.CreateMap<MapServiceLayer, MapServiceLayerDTO>();
            Mapper.CreateMap<MapServiceLayerDTO, MapServiceLayer>();

            Mapper.CreateMap<MapServiceLayerFolder, MapServiceLayerFolderDTO>();
            Mapper.CreateMap<MapServiceLayerFolderDTO, MapServiceLayerFolder>();

            // Area maps only to its DTO; no map leads back to Area.
            Mapper.CreateMap<Area, AreaDTO>();

            Mapper.CreateMap<Link, LinkDTO>();
            Mapper.CreateMap<LinkDTO, Link>();

            Mapper.CreateMap<Photo, PhotoDTO>();
            Mapper.CreateMap<PhotoDTO, Photo>();

            Mapper.CreateMap<PhotoFolder, PhotoFolderDTO>();
            Mapper.CreateMap<PhotoFolderDTO, PhotoFolder>();
            
            Mapper.CreateMap<File, FileDTO>();
            Mapper.CreateMap<FileDTO, File>();

            Mapper.CreateMap<FileFolder, FileFolderDTO>();
            Mapper.CreateMap<FileFolderDTO, FileFolder>();

            Mapper.CreateMap<FormTemplate, FormTemplateDTO>();
            Mapper.CreateMap<FormTemplateDTO, FormTemplate>();

            Mapper.CreateMap<FormTemplateField, FormTemplateFieldDTO>();
            Mapper.CreateMap<FormTemplateFieldDTO, FormTemplateField>();

            Mapper.CreateMap<Bookmark, BookmarkDTO>();
            Mapper.CreateMap<BookmarkDTO, Bookmark>();

            Mapper.CreateMap<PrintLayout, PrintLayoutDTO>();
            Mapper.CreateMap<PrintLayoutDTO, PrintLayout>();
        }

        /// <summary>
        /// Gives the base repository the assembly that contains this class.
        /// </summary>
        protected override Assembly GetAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }
    }
}
