using System;

namespace BoxConnector
{
  /// <summary>
  /// The connector's Box application and the names of the root folder. The client id and secret
  /// of the registered application are not in the code: they come from the environment
  /// (BOX_CLIENT_ID, BOX_CLIENT_SECRET).
  /// </summary>
  public static class box_globals
  {
    public static readonly string oauth2_clientid = Environment.GetEnvironmentVariable("BOX_CLIENT_ID") ?? string.Empty;
    public static readonly string oauth2_secret = Environment.GetEnvironmentVariable("BOX_CLIENT_SECRET") ?? string.Empty;
    public static readonly Uri oauth2_redirect_uri = new Uri("http://localhost/boxconnector");

    public const string ROOTFOLDER_ID = "0";
    public static string ROOTFOLDER_NAME { get { return Properties.Resources.RootFolderName; } }
    public const string PATH_SEPARATOR = "/";
  }
}
