using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using Telnenia.Norrevan.Api.Model.PhotoModule.Business;

namespace Telnenia.Norrevan.Api.Controllers
{
    public class PhotoController : BaseController
    {
        /// <summary>
        /// The multipart part "image" becomes a photo of the feature row in the signed-in user's
        /// client, whatever client the query names; answers the photo's id.
        /// </summary>
        [HttpPost]
        public GCResponse UploadPhoto(int feature, int rowid, int parent, string description, int rotate, int client)
        {
            client = SignedUser().Client.Id;
            var multipart = Task.Run(() => Request.Content.ReadAsMultipartAsync()).Result;
            var image = multipart.Contents.First(c => c.Headers.ContentDisposition.Name.Trim('"') == "image");
            var photo = new PhotoBus(client).UploadPhoto(image.ReadAsStreamAsync().Result, image.Headers.ContentDisposition.FileName.Trim('"'),
                feature, rowid, parent, description, rotate);
            return new GCResponse { Content = photo.Id, Success = true };
        }
    }
}
