using Telnenia.Norrevan.Api.Extension.GeometryModule;
using System.Collections.Generic;


namespace Telnenia.Norrevan.Api.Model.GeometryModule.Entities
{
    /// <summary>
    /// Parameters for moving features from sourceLayer to targetLayer, selected by idList.
    /// </summary>
    public class ChangeFeatureParams
    {
        public int sourceLayer;
        public int targetLayer;
        public List<int> idList;
        public List<string> mergeList;
    }
}
