using System;
using System.Web.Configuration;

namespace Telnenia.Norrevan.Api.Extension //Colocado manualmente o namespace
{
    /// <summary>Classe criada dentro da solução Extension.</summary>
    public abstract class EnvironmentSettings
    {
        private const string APPLICATION_WEB = "webapp";
        private const string APPLICATION_DESKTOP = "desktop";
        private const string APPLICATION_PUBLIC_WEBMAP = "webmap";
        private const string APPLICATION_SHARED_LAYER = "sharedlayer";
        private const string APPLICATION_SYNC = "sync";
        private const string APPLICATION_MOBILE = "mobile";
        private const string APPLICATION_MISSION = "mission";
        
        /// <summary>
        /// Only the exact value "dev" means development; a missing or different value means
        /// production.
        /// </summary>
        public static bool IsDevelopmentMode()
        {
            return WebConfigurationManager.AppSettings["Environment"] == "dev";
        }

        public static String GetAppServerUrl()
        {
            var appServerKey = IsDevelopmentMode() ? "AppServer-dev" : "AppServer";
            return WebConfigurationManager.AppSettings[appServerKey];
        }

        public static String GetApiServerUrl()
        {
            var apiServerKey = IsDevelopmentMode() ? "ApiServer-dev" : "ApiServer";
            return WebConfigurationManager.AppSettings[apiServerKey];
        }

        public static String GetPortalServerUrl()
        {
            var portalServerKey = IsDevelopmentMode() ? "PortalServer-dev" : "PortalServer";
            return WebConfigurationManager.AppSettings[portalServerKey];
        }

        public static String GetDBSchema()
        {
            // Also used by AmazonAWSManager as its AWS user name.
            return WebConfigurationManager.AppSettings["DBSchema"];
        }

        public static String GetAWSBucket()
        {
            return WebConfigurationManager.AppSettings["AWSBucket"];
        }

        public static String GetAWSAccessKey()
        {
            return WebConfigurationManager.AppSettings["AWSAccessKey"];
        }

        public static String GetAWSSecretKey()
        {
            return WebConfigurationManager.AppSettings["AWSSecretKey"];
        }

        public static String GetAWSFilesAccessKey()
        {
            return WebConfigurationManager.AppSettings["AWSFilesAccessKey"];
        }

        public static String GetAWSFilesSecretKey()
        {
            return WebConfigurationManager.AppSettings["AWSFilesSecretKey"];
        }

        public static string GetConnectionStringKey()
        {
            return IsDevelopmentMode() ? "sistema-dev" : "sistema";
        }

        public static string GetConnectionString()
        {
            var key = GetConnectionStringKey();
            // A missing connection string gives null here, so ToString throws
            // NullReferenceException.
            return WebConfigurationManager.ConnectionStrings[key].ToString();
        }

        public static String GetApiVersion()
        {
            return WebConfigurationManager.AppSettings["ApiVersion"];
        }

        /// <summary>
        /// Names match case-sensitively; "mobile", "mission" and any unknown name return an empty
        /// string.
        /// </summary>
        public static String GetAppVersion(String app)
        {
            switch (app)
            {
                case APPLICATION_WEB:
                case APPLICATION_PUBLIC_WEBMAP:
                case APPLICATION_SHARED_LAYER:
                    return WebConfigurationManager.AppSettings["AppWebVersion"];

                case APPLICATION_SYNC:
                    return WebConfigurationManager.AppSettings["AppSyncVersion"];

                case APPLICATION_DESKTOP:
                    // The desktop client gets an update descriptor XML with the configured version
                    // and a download URL on the app server.
                    return "<?xml version=\"1.0\" encoding=\"utf-8\"?><update xmlns=\"http://ns.riaspace.com/air/framework/update/description/1.1\"><exe><version>"
                        + WebConfigurationManager.AppSettings["AppDesktopVersion"] + "</version><url>"
                        + GetAppServerUrl() + "/client/application.exe</url></exe></update>";
                    
                default:
                    return "";
            }
        }
    }
}
