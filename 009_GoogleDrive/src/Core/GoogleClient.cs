using System.Diagnostics.CodeAnalysis;
using Google.Apis.Auth.OAuth2;    // for ClientSecret
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Drive.v3;

namespace GoogleDrive.Core
{
    /// <summary>
    /// Client class
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class GoogleClient
    {
        /// <summary>
        /// ClientId
        /// </summary>
        public static readonly string ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com";
        public static readonly string ClientTestId = "000000000000-YOUR_CLIENT_SECRET_PLACEHOLDER.apps.googleusercontent.com";

		/// <summary>
		/// ClientTest
		/// </summary>
        public static string ClientTest {
            get
            {
                // Returns the 24 characters starting at index 13. ClientTestId must be at least 37
                // characters long, or Substring throws ArgumentOutOfRangeException.
                return ClientTestId.Substring(13, 24);
            }
        }
        
        /// <summary>
        /// Get ClientSecrets
        /// </summary>
        public static ClientSecrets Get()
        {
            // A new ClientSecrets instance is built on every call from the same two values.
            return new ClientSecrets()
            {
                ClientId = GoogleClient.ClientId,
                ClientSecret = GoogleClient.ClientTest
            };
        }

        /// <summary>
        /// The sign-in flow's settings, with the token endpoint (used for refresh) taken from the
        /// GoogleTokenUrl setting.
        /// </summary>
        internal class FlowInitializer : GoogleAuthorizationCodeFlow.Initializer
        {
            public FlowInitializer() : base(GoogleAuthConsts.OidcAuthorizationUrl, Properties.Settings.Default.GoogleTokenUrl, GoogleAuthConsts.RevokeTokenUrl) { }
        }
    }
}
