using Aspose.Words;
using Aspose.Words.Reporting;
using Aspose.Words.Rendering;
using Aspose.Words.Tables;
using Telnenia.Norrevan.Api.Extension.AmazonModule;

namespace Telnenia.Norrevan.Api.Extension.AsposeModule
{
    public static class AsposeGenerator
    {
        /// <summary>
        /// Loads the license file by relative name; call it before building documents.
        /// </summary>
        public static void Autorization()
        {
            License license = new License();
            license.SetLicense("Aspose.Words.lic");
        }
    }
}
