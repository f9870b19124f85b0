using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using Npgsql;
using Telnenia.Norrevan.Api.Extension.AmazonModule;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.FeatureModule.Business;
using Telnenia.Norrevan.Api.Model.PhotoModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Model.PhotoModule.Business
{
    /// <summary>
    /// Photos of feature rows, stored with the storage settings of the request's client.
    /// </summary>
    public class PhotoBus : AmazonAWSManager
    {
        private readonly int _clientId;
        private readonly ClientRepository _repository;
        /// <summary>
        /// Read from HttpContext when the bus is built, so it must be built inside a request signed
        /// with a session.
        /// </summary>
        private readonly NorrevanPrincipal _principal = (NorrevanPrincipal)HttpContext.Current.User;

        /// <summary>
        /// clientId selects the repository and feature lookup; storage settings still come from the
        /// principal.
        /// </summary>
        public PhotoBus(int clientId)
        {
            _clientId = clientId;
            _repository = new ClientRepository(clientId);
        }

        protected override string GetBucketName()
        {
            return _principal.AWSBucket;
        }

        protected override string GetStorageName()
        {
            return GetStorageName(_principal.Scheme);
        }

        protected override string GetAWSKey()
        {
            return _principal.AWSKey;
        }

        protected override string GetAWSSecret()
        {
            return _principal.AWSSecret;
        }

        /// <summary>
        /// Stores the image, turned clockwise by rotate degrees, records it for the feature row and
        /// counts it in the row's photocount.
        /// </summary>
        public Photo UploadPhoto(Stream image, string name, int feature, int rowId, int parent, string description, int rotate)
        {
            var file = new MemoryStream();
            // 90 and 180 map directly; any other value that is not a multiple of 360 turns 270,
            // e.g. -90 or 45.
            if (rotate % 360 != 0)
            {
                using (var bitmap = Image.FromStream(image))
                {
                    bitmap.RotateFlip(rotate % 360 == 90 ? RotateFlipType.Rotate90FlipNone : rotate % 360 == 180 ? RotateFlipType.Rotate180FlipNone : RotateFlipType.Rotate270FlipNone);
                    // Rotated images are always saved as JPEG; unrotated ones keep their original
                    // bytes.
                    bitmap.Save(file, ImageFormat.Jpeg);
                }
            }
            else
            {
                image.CopyTo(file);
            }
            // Rewinds so CreateFile reads from the start.
            file.Position = 0;

            var key = CreateFile(file);
            // EncodedName is the key after its last '/', or the whole key if it has none.
            // Epochstamp is milliseconds since 1970 UTC, the unit the SQL below writes.
            var photo = new Photo
            {
                Name = name,
                Description = description,
                Path = key,
                EncodedName = key.Substring(key.LastIndexOf('/') + 1),
                Size = (int)file.Length,
                DateUpload = DateTime.Now,
                Feature = feature,
                RowId = rowId,
                Parent = parent,
                Epochstamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds
            };
            // Saved before the count update, which runs on its own connection.
            _repository.Save(photo, true);

            // Gives the schema and table that hold the feature's rows.
            var featureDTO = new FeatureBus(_clientId).Get(feature);
            using (var connection = new NpgsqlConnection(BaseService.GetDatabaseString()))
            using (var command = new NpgsqlCommand("UPDATE " + featureDTO.TableScheme + "." + featureDTO.TableName + " SET photocount = photocount + 1, epochstamp = (EXTRACT(EPOCH FROM CURRENT_TIMESTAMP)*1000) WHERE featureid = :featureid AND featurerowid = :featurerowid", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("featureid", feature);
                command.Parameters.AddWithValue("featurerowid", rowId);
                command.ExecuteNonQuery();
            }
            return photo;
        }
    }
}
