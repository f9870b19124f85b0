using System.Collections.Generic;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;

namespace Telnenia.Norrevan.Api.Model.MiscModule.Entities
{
    public class GetMethodResponse
    {
        /// <summary>
        /// The same cell shape that the Geometry Post action accepts.
        /// </summary>
        public List<ShortCellData> items { get; set; }
    }
}
