// Stand-in (weldaVo Work SDK): the sign-in components. They ask for the user and password on the
// console and sign in against the server at HostUri (v1: session login; v2: OAuth2 password
// grant, then the server's "api" entry for the user and the REST end points); v2 also signs out
// by revoking the token.
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using weldaVo.Work.Tools;

namespace weldaVo.Work.ADFS
{
    [Flags]
    public enum CommonLoginTypes
    {
        UsernamePassword = 0x1,
        Windows = 0x2,
        X509Certificate = 0x4,
        LoginAssistant = 0x8,
        AADToken = 0x10,
        MASTER_APP = 0x100,
        USE_SILENT_LOGIN = 0x200,
        DO_NOT_REVOKE_TOKEN = 0x400,
        ALLOW_INTERACTIVE = 0x800,
        CLT_TRANS_NATIVE = 0x1000,
        CLT_TRANS_SAML = 0x2000,
        CLT_PROXIMITY_NATIVE = 0x4000,
        CLT_PROXIMITY_SAML = 0x8000,
        CLT_OAUTH = 0x10000
    }

    public abstract class CommonLoginAuthenticatorBase
    {
        /// <summary>LastErrorCode when the console gives no user name.</summary>
        public const int ERROR_CANCELLED = 1223;

        public string AppCookie { get; set; }
        public int ClientProcId { get; set; }
        public string HostUri { get; set; }
        public CommonLoginTypes LoginType { get; set; }
        public int LastErrorCode { get; protected set; }
        public string LastError { get; protected set; }

        protected string Host => HostUri.TrimEnd('/');

        protected bool ReadCredentials(out string user, out string password)
        {
            Console.Out.WriteLine("weldaVo Work sign-in to " + HostUri);
            Console.Out.Write("user: ");
            user = Console.In.ReadLine();
            Console.Out.Write("password: ");
            password = string.IsNullOrEmpty(user) ? null : Console.In.ReadLine();
            if (string.IsNullOrEmpty(user))
            {
                LastErrorCode = ERROR_CANCELLED;
                LastError = "sign-in cancelled";
                return false;
            }
            return true;
        }

        /// <summary>The parsed response on 200; otherwise null, with the error kept.</summary>
        protected JObject Call(string method, string url, string token, string contentType, string body)
        {
            string response = null;
            var status = WHttpRequester.Execute(method, url, token, contentType, body, ref response);
            JObject json = null;
            try { json = JObject.Parse(response); } catch { }
            if (status == 200 && json != null)
            {
                LastErrorCode = 0;
                LastError = string.Empty;
                return json;
            }
            LastErrorCode = status;
            LastError = (string)json?["error_description"] ?? (string)json?["error"] ?? response;
            return null;
        }

        protected static string Form(params string[] pairs)
        {
            var form = new System.Text.StringBuilder();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (form.Length > 0) form.Append('&');
                form.Append(pairs[i]).Append('=').Append(Uri.EscapeDataString(pairs[i + 1] ?? string.Empty));
            }
            return form.ToString();
        }
    }

    /// <summary>REST API v1 sign-in: posts the user and password to session/login.</summary>
    public class CommonLoginAuthenticator : CommonLoginAuthenticatorBase
    {
        public string AppID { get; set; }
        public int RestApiVersion { get; set; } = 1;
        public int TimeOut { get; set; }
        public DateTime TokenExpiry { get; private set; }

        /// <summary>The token; empty when the sign-in fails.</summary>
        public string Execute()
        {
            if (!ReadCredentials(out var user, out var password)) return string.Empty;
            var body = JsonConvert.SerializeObject(new { user_id = user, password });
            var json = Call("POST", $"{Host}/api/v{RestApiVersion}/session/login", null, "application/json", body);
            if (json == null) return string.Empty;
            TokenExpiry = DateTime.Now.AddSeconds((int?)json["data"]?["expires_in"] ?? 0);
            return (string)json["data"]?["token"] ?? string.Empty;
        }
    }

    /// <summary>OAuth2 sign-in for a registered client, and sign-out by revoking the token.</summary>
    public class CommonLoginAuthenticator2 : CommonLoginAuthenticatorBase
    {
        public string UserId { get; private set; }
        public string UserEmail { get; private set; }
        public string PreferredLibrary { get; private set; }
        public string RestApiBaseUri { get; private set; }
        public string CustomerRestEndPoint { get; private set; }

        /// <summary>The access token for the client (and extension); empty when the sign-in fails.</summary>
        public string ExecuteStringString(string clientId, string extensionId)
        {
            if (!ReadCredentials(out var user, out var password)) return string.Empty;
            var token = Call("POST", Host + "/auth/oauth2/token", null, "application/x-www-form-urlencoded",
                Form("grant_type", "password", "username", user, "password", password, "client_id", clientId, "extension_id", extensionId));
            var accessToken = (string)token?["access_token"];
            if (string.IsNullOrEmpty(accessToken)) return string.Empty;

            var api = Call("GET", Host + "/api", accessToken, null, null)?["data"];
            if (api == null) return string.Empty;
            UserId = (string)api["user"]?["id"];
            UserEmail = (string)api["user"]?["email"];
            PreferredLibrary = (string)api["user"]?["preferred_library"];
            RestApiBaseUri = (string)api["rest_base_uri"];
            CustomerRestEndPoint = RestApiBaseUri.TrimEnd('/') + "/customers/" + (string)api["customer_id"];
            return accessToken;
        }

        public Task LogoutApplicationAsync(string clientId, string extensionId, string authToken)
        {
            var url = Host + "/auth/oauth2/revoke-token";
            var form = Form("access_token", authToken, "client_id", clientId, "extension_id", extensionId);
            return Task.Run(() => Call("POST", url, authToken, "application/x-www-form-urlencoded", form));
        }
    }
}

namespace weldaVo.iwCommands
{
    /// <summary>Asks for the server address on the console; an empty answer cancels.</summary>
    public class IwLoginForm
    {
        public string BaseWebAddress { get; private set; }

        public static IwLoginForm CreateInstance()
        {
            return new IwLoginForm();
        }

        public System.Windows.Forms.DialogResult ShowForm()
        {
            Console.Out.Write("weldaVo Work server address: ");
            BaseWebAddress = Console.In.ReadLine()?.Trim();
            return string.IsNullOrEmpty(BaseWebAddress) ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK;
        }
    }

    public static class ReadRegCustom
    {
        public const string KEY = @"Software\weldaVo\Work\Custom";

        /// <summary>The protocols set as SecurityProtocol under HKCU\Software\weldaVo\Work\Custom, else TLS 1.2.</summary>
        public static SecurityProtocolType GetSecurityProtocolType()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KEY))
            {
                return key?.GetValue("SecurityProtocol") is int value ? (SecurityProtocolType)value : SecurityProtocolType.Tls12;
            }
        }
    }
}
