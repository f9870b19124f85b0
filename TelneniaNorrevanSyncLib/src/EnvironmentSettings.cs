using System;

namespace Telnenia.Norrevan.Sync.Lib
{
  /// <summary>
  /// Fixed build settings; every URL getter depends on IsDevelopmentMode().
  /// </summary>
  public abstract class EnvironmentSettings
  {
    private const String ENVIRONMENT = "prod";
    private const String VERSION = "5.5.1.5289";
    private const String API_VERSION = "5.5";

    private const String DEV_PORTAL_SERVER_URL = "https://www-sandbox.mapservice.example";
    private const String DEV_APP_SERVER_URL = "https://app-sandbox.mapservice.example";
    private const String DEV_API_SERVER_URL = "http://localhost:7664";

    private const String PORTAL_SERVER_URL = "https://www.mapservice.example";
    private const String APP_SERVER_URL = "https://app.mapservice.example";
    private const String API_SERVER_URL = "https://api.mapservice.example/v5";

    /// <summary>
    /// Any value other than "prod", of the calling program's appSetting "Environment" or else of
    /// ENVIRONMENT, switches all three URLs to the sandbox and local ones.
    /// </summary>
    public static bool IsDevelopmentMode()
    {
      return (System.Configuration.ConfigurationManager.AppSettings["Environment"] ?? ENVIRONMENT) != "prod";
    }

    public static String GetAppServerUrl()
    {
      return IsDevelopmentMode() ? DEV_APP_SERVER_URL : APP_SERVER_URL;
    }

    public static String GetApiServerUrl()
    {
      return IsDevelopmentMode() ? DEV_API_SERVER_URL : API_SERVER_URL;
    }

    public static String GetPortalServerUrl()
    {
      return IsDevelopmentMode() ? DEV_PORTAL_SERVER_URL : PORTAL_SERVER_URL;
    }

    public static String GetVersion()
    {
      return VERSION;
    }

    public static String GetApiVersion()
    {
      return API_VERSION;
    }
  }
}
