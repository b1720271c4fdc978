// Stand-in for the OnBase server API: what a sign-in sends. Not the vendor's type.
namespace Hyland.Unity.WebIntegration
{
    public class ConnectionInfo
    {
        public string ServerUrl;
        public string DataSource;
        public string UserName;
        public string Password;
        public bool NTAuthentication;
    }
}
