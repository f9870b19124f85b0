using System.Collections.Generic;
using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.GeometryModule.Business;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;

namespace Telnenia.Norrevan.Api.Controllers
{
    public class GeometryController : BaseController
    {
        /// <summary>
        /// Each cell becomes a row of the layer; answers, for each, the feature id and then the new
        /// row id.
        /// </summary>
        [HttpPost]
        public GCResponse Post(int targetLayer, List<ShortCellData> data)
        {
            // The client comes from the signed session, never from the request body.
            var client = SignedUser().Client.Id;
            var ids = new List<string>();
            foreach (var cell in data)
            {
                var created = GCGeomService.CreateLayerGeom(cell, targetLayer, client);
                // Any message other than "OK" is reported under GC_GEOMETRY_NOT_CREATED with
                // PostGIS's text as detail.
                if (created.message != "OK")
                {
                    Validation.Add("GC_GEOMETRY_NOT_CREATED", created.message);
                    Validation.EndIfInvalid();
                }
                // Two entries per cell: cell n's feature id is at index 2n and its row id at 2n+1.
                ids.Add(created.feature.ToString());
                ids.Add(created.result.ToString());
            }
            return new GCResponse { Content = ids, Success = true };
        }
    }
}
