using System.Diagnostics;

namespace CALNERO
{
    public static class Utils
    {
        /// <summary>
        /// True when the SDK's COM class is registered.
        /// </summary>
        public static bool CheckInstall(TraceSource log, int logID)
        {
            return new ECApiSDK(log, logID).CheckInstall();
        }
    }
}
