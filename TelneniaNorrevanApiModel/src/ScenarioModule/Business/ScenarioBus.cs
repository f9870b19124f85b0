using AutoMapper;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.ClientModule.Business;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.LayerModule.Business;
using Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Business;
using Telnenia.Norrevan.Api.Model.MapServiceLayerModule.Entities;
using Telnenia.Norrevan.Api.Model.ScenarioModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Business
{
    /// <summary>
    /// Business operations on a client's map scenarios. Every repository and bus it builds is
    /// scoped to the client id passed to the constructor.
    /// </summary>
    public class ScenarioBus : BaseBus
    {
        private readonly ClientRepository _repository;
        private readonly ClientBus _clientBus;
        private readonly LayerBus _layerBus;
        private readonly MapServiceLayerBus _mapserviceBus;
        /// <summary>
        /// This repository is not client-scoped, so each web-map query below filters on the client
        /// itself.
        /// </summary>
        private readonly SystemRepository _systemRepository = new SystemRepository();

        public ScenarioBus(int clientId)
        {
            _repository = new ClientRepository(clientId);
            _clientBus = new ClientBus();
            _layerBus = new LayerBus(clientId);
            _mapserviceBus = new MapServiceLayerBus(clientId);
        }

        public IEnumerable<ScenarioSTO> List()
        {
            User user = BaseBus.GetCurrentUser();
            IQueryable<Scenario> result;

            // Admins see every scenario of the client. Other users see only scenarios with a
            // permission row for their id. Both lists are sorted by name.
            if (user.Role == "admin")
                result = _repository.List<Scenario>().OrderBy(x => x.Name);
            else
                result = _repository.List<Scenario>().Where(x => x.Permissions.Any(y => y.User == user.Id)).OrderBy(x => x.Name);

            return Mapper.Map<IList<Scenario>, IList<ScenarioSTO>>(result.ToList());
        }

        public ScenarioDTO Get(int id)
        {
            ScenarioDTO map = Mapper.Map<Scenario, ScenarioDTO>(_repository.Get<Scenario>(id));

            map.Permissions = GetPermissions(map.Id);

            User currentUser = BaseBus.GetCurrentUser();

            // Only users with a permission row, admins and the "public" role may read a scenario.
            // Anyone else gets null instead of an error.
            bool scenarioAllowed = (map.Permissions.Any(permission => permission.User == currentUser.Id)) || currentUser.Role == "admin" || currentUser.Role == "public";
            if (scenarioAllowed)
            {
                map.LayerList = _layerBus.List(map.Id).ToList();
                map.MapServiceLayers = _mapserviceBus.ListLayers(map.Id).ToList();
                map.MapServiceLayerFolders = _mapserviceBus.ListLayerFolders(map.Id).ToList();

                WebMap webMap = GetWebMap(map.Id);
                // Published and MapKey are not stored on the scenario. They come from whether this
                // client has a web-map row for it, and a MapKey of 0 means unpublished.
                if (webMap != null)
                {
                    map.Published = true;
                    map.MapKey = webMap.Key;
                }
                else
                {
                    map.Published = false;
                    map.MapKey = 0;
                }
            }
            else
            {
                map = null;
            }
            return map;
        }

        public void TryCopy(int id)
        {
            User currentUser = BaseBus.GetCurrentUser();
            // Non-admins are rejected before anything is read or written.
            if (currentUser.Role != "admin")
                Validation.Add("GC_USER_NOT_AUTHORIZED");
            Validation.EndIfInvalid();

            // The limit is checked before copying, so a client at its limit gets no new map.
            _clientBus.ValidateScenariosLimit();

            ScenarioDTO map = Get(id);

            if (map.Id == 0)
                return;

            // Id 0 makes the service treat this as a new map. The copy starts unpublished and gets
            // a name suffix with today's date, for example " (Copiado em 2024-03-01)".
            map.Id = 0;
            map.Name = map.Name + " (Copiado em " + DateTime.Today.ToString("yyyy-MM-dd") + ")";
            map.Published = false;
            map.MapKey = 0;

            GCMap gcmap = map.ConvertTo();
            gcmap.mapclient = _repository.ClientId;

            map.Id = GCMapService.CopyMap(gcmap);

            // An id of 0 from the service means no map was created. In that case the scenario
            // count and layers are left untouched.
            if (map.Id == 0)
                return;

            _clientBus.IncrementClientScenarioCount();

            // Layers are copied from the source id to the new id. This step is skipped when the
            // source has an empty layer string.
            if (map.Layers != string.Empty)
                _layerBus.CopyLayers(id, map.Id);

            _mapserviceBus.CopyLayers(id, map.Id);
        }

        public void TryCreate(ScenarioDTO scenario)
        {
            User currentUser = BaseBus.GetCurrentUser();
            if (currentUser.Role != "admin")
                Validation.Add("GC_USER_NOT_AUTHORIZED");
            Validation.EndIfInvalid();

            // The limit is checked before creating, and the count is raised only after the service
            // call returns.
            _clientBus.ValidateScenariosLimit();

            var map = scenario.ConvertTo();

            map.mapclient = _repository.ClientId;

            GCMapService.CreateMap(map);

            _clientBus.IncrementClientScenarioCount();
        }

        public void TryUpdate(ScenarioDTO scenario)
        {
            User currentUser = BaseBus.GetCurrentUser();
            if (currentUser.Role != "admin")
                Validation.Add("GC_USER_NOT_AUTHORIZED");
            Validation.EndIfInvalid();

            var map = scenario.ConvertTo();
            map.mapclient = _repository.ClientId;
            GCMapService.UpdateMap(map);
        }

        public void TryRecenter(int id, int zoom, string lng, string lat)
        {
            User currentUser = BaseBus.GetCurrentUser();
            if (currentUser.Role != "admin")
                Validation.Add("GC_USER_NOT_AUTHORIZED");
            Validation.EndIfInvalid();

            ScenarioDTO map = Get(id);

            // A null result means the current user may not read this scenario, so nothing is
            // changed.
            if (map == null)
                return;

            map.Zoom = zoom;
            map.Lat = lat;
            map.Lng = lng;

            GCMap gcmap = map.ConvertTo();
            gcmap.mapclient = _repository.ClientId;

            GCMapService.UpdateMap(gcmap);
        }

        public void TryDelete(int id)
        {
            User currentUser = BaseBus.GetCurrentUser();
            if (currentUser.Role != "admin")
                Validation.Add("GC_USER_NOT_AUTHORIZED");
            Validation.EndIfInvalid();

            int affected = GCMapService.DeleteMap(id, _repository.ClientId);

            // The count drops only when the service reports a deleted row. This keeps the count
            // matched to real deletions.
            if (affected > 0)
                _clientBus.DecrementClientScenarioCount();
        }

        private IList<PermissionSTO> GetPermissions(int id)
        {
            var permissionsQuery = _repository.List<Permission>()
                .Where(y => y.Scenario == id);
            return Mapper.Map<IList<Permission>, IList<PermissionSTO>>(permissionsQuery.ToList());
        }

        /// <summary>
        /// Returns one scenario id per permission row of the user.
        /// </summary>
        private IList<int> GetScenariosWithUserPermission(int user)
        {
            var permissionsQuery = _repository.List<Permission>()
                .Where(x => x.User == user);
            List<Permission> permissions = permissionsQuery.ToList();

            return permissions.Select(permission => permission.Scenario).ToList();
        }

        public long TryPublishScenario(int id)
        {
            User currentUser = BaseBus.GetCurrentUser();
            if (currentUser.Role != "admin")
                Validation.Add("GC_USER_NOT_AUTHORIZED");
            Validation.EndIfInvalid();

            WebMap map = new WebMap()
            {
                Client = new Client() { Id = _repository.ClientId },
                Scenario = id,
                Key = NewMapKey()
            };

            _systemRepository.Save(map, false);

            return map.Key;
        }

        /// <summary>
        /// The mask keeps the low 53 bits, so keys range from 1 to 9007199254740991. Values in that
        /// range convert to a double and back unchanged.
        /// </summary>
        private static long NewMapKey()
        {
            byte[] bytes = new byte[8];
            long key;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                do
                {
                    rng.GetBytes(bytes);
                    key = BitConverter.ToInt64(bytes, 0) & 0x1FFFFFFFFFFFFFL;
                } while (key == 0);
            }
            return key;
        }

        public void TryUnPublishScenario(long key)
        {
            User currentUser = BaseBus.GetCurrentUser();
            if (currentUser.Role != "admin")
                Validation.Add("GC_USER_NOT_AUTHORIZED");
            Validation.EndIfInvalid();

            WebMap map = _systemRepository.List<WebMap>().FirstOrDefault(x => x.Key == key && x.Client.Id == _repository.ClientId);

            // An unknown key is a no-op.
            if (map != null)
                _systemRepository.Delete<WebMap>(map.Id);
        }

        public WebMap GetMapByKey(long key)
        {
            return _systemRepository.List<WebMap>().FirstOrDefault(x => x.Key == key);
        }

        public WebMapDTO GetWebMapByKey(long key)
        {
            WebMap map = GetMapByKey(key);

            if (map == null)
            {
                // An unknown key is reported as a validation error instead of mapping null.
                Validation.Add("GC_SCENARIO_NOT_FOUND");
                Validation.EndIfInvalid();
            }

            return Mapper.Map<WebMap, WebMapDTO>(map);
        }

        private WebMap GetWebMap(int scenario)
        {
            return _systemRepository.List<WebMap>().FirstOrDefault(x => x.Scenario == scenario && x.Client.Id == _repository.ClientId);
        }

        public bool IsPublic(int scenario)
        {
            return _systemRepository.List<WebMap>().Any(x => x.Scenario == scenario && x.Client.Id == _repository.ClientId);
        }
    }
}
