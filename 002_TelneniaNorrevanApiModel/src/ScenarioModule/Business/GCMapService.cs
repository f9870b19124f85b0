using System;
using Telnenia.Norrevan.Api.Model.ScenarioModule.Entities;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Business
{
    public abstract class GCMapService : BaseService
    {
        public static int CreateMap(GCMap map)
        {
            throw new NotImplementedException();
        }

        public static int CopyMap(GCMap map)
        {
            throw new NotImplementedException();
        }

        public static int UpdateMap(GCMap map)
        {
            throw new NotImplementedException();
        }

        public static int DeleteMap(int mapId, int clientId)
        {
            throw new NotImplementedException();
        }
    }
}
