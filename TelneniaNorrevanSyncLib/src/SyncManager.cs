using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telnenia.Norrevan.Api.Extension.GeometryModule;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Sync.Lib
{
    public static class SyncManager
    {
        #region CONSTANTS

        /// <summary>
        /// Fixed list of client accounts allowed to use this library; a login whose client id is
        /// not among 42, 11 or 432 is rejected. Layer names are matched exactly by
        /// CreateNorrevanPoint, so their spelling and accents must stay as the server names them.
        /// </summary>
        static readonly Client SolleRelClient = new Client
        {
            Id = 42,
            Layers = new List<Layer>
            {
                new Layer {Id = 1614, Name = "Ambulante", Attributes = new List<string> {"datecol01", "textcol01"}},
                new Layer {Id = 1615, Name = "Bar e Restaurantes", Attributes = new List<string> {"datecol01", "textcol01"}},
                new Layer {Id = 1616, Name = "Cal\u00e7adas", Attributes = new List<string> {"datecol01", "textcol01"}},
                new Layer {Id = 1617, Name = "Publicidade", Attributes = new List<string> {"datecol01", "textcol01"}},
                new Layer {Id = 1618, Name = "Terrenos Baldios", Attributes = new List<string> {"datecol01"}}
            }
        };

        static readonly Client IxnodexClient = new Client
        {
            Id = 11,
            Layers = new List<Layer>
            {
                new Layer {Id = 2704, Name = "Demanda", Attributes = new List<string> {"textcol01", "textcol02"}}
            }
        };

        static readonly Client NorrodorClient = new Client
        {
            Id = 432,
            Layers = new List<Layer>
            {
                new Layer {Id = 7, Name = "Ocorr\u00eancia", Attributes = new List<string> {"textcol01", "textcol02", "textcol03", "datecol01", "textcol04"}}
            }
        };

        /// <summary>
        /// Every client that should pass authentication must be added here as well as declared
        /// above.
        /// </summary>
        static readonly List<Client> Clients = new List<Client>
        {
            SolleRelClient,
            IxnodexClient,
            NorrodorClient
        };
        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Returns 0 when the session lookup yields null, so callers must treat 0 as failed
        /// credentials; a known login of an unlisted client throws instead of returning 0.
        /// </summary>
        public static async Task<int> VerifyAuthenticationParams(string login, string password)
        {
            var info = await WebAPI.GetStandAloneSessionInfo(login, password);

            if (info == null)
                return 0;

            if (Clients.All(x => x.Id != info.Client.Id))
                throw new Exception("Usu\u00e1rio n\u00e3o autorizado ao PhotoView!");

            return info.Client.Id;
        }

        /// <summary>
        /// Unlike VerifyAuthenticationParams, a null session throws here, so this method only ever
        /// returns true or throws.
        /// </summary>
        public static async Task<bool> Authenticate(string login, string password)
        {
            var info = await WebAPI.StartSession(login, password);

            if (info == null)
                throw new Exception("Usu\u00e1rio n\u00e3o encontrado!");

            if (Clients.All(x => x.Id != info.Client.Id))
                throw new Exception("Usu\u00e1rio n\u00e3o autorizado ao PhotoView!");

            return true;
        }

        /// <summary>
        /// Throws InvalidOperationException from First when clientId or layerName is not in the
        /// fixed list. attributeValues must line up by position with the layer's attribute columns,
        /// e.g. two values for "Ambulante".
        /// </summary>
        public static async Task<List<int>> CreateNorrevanPoint(string longitude, string latitude, string layerName, List<object> attributeValues, int clientId)
        {
            var client = Clients.First(x => x.Id == clientId);
            var attributeColumns = client.Layers.First(x => x.Name == layerName).Attributes;
            var featureId = client.Layers.First(x => x.Name == layerName).Id;

            var cellData = new ShortCellData
            {
                id = "0",
                the_geom = new ShortCellGeom(null)
                {
                    geomtype = "POINT",
                    coordinates = new List<List<string>> { new List<string>
                    {
                        // Coordinates are sent as text with a dot decimal separator, so "-46,63"
                        // becomes "-46.63" whatever the caller's culture.
                        longitude.Replace(",", "."), latitude.Replace(",", ".")
                    }}
                },
                epochstamp = 0,
                attributeNames = attributeColumns,
                attributeValues = attributeValues
            };

            // The response is read positionally; it must hold at least two numeric strings or
            // indexing or conversion throws.
            List<string> responseData = await WebAPI.CreateGeometry(featureId, new List<ShortCellData> { cellData });

            return new List<int>() {
                Convert.ToInt32(responseData[0]),
                Convert.ToInt32(responseData[1])
                };
        }

        /// <summary>
        /// identifiers is the list returned by CreateNorrevanPoint; its two entries are passed to
        /// the upload call in swapped order.
        /// </summary>
        public static async Task<string> UploadPhoto(List<int> identifiers, string photoPath, string photoName)
        {
            return await WebAPI.UploadPhoto(identifiers[1], identifiers[0], photoPath, photoName);
        }
        #endregion
    }

    class Client
    {
        public int Id { get; set; }

        public List<Layer> Layers { get; set; }
    }

    class Layer
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<string> Attributes { get; set; }
    }
}
