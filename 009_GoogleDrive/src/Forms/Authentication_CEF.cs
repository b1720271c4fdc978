/*
 * Runs a sign-in through a native embedded-browser dialog and keeps the raw result for later
 * parsing. GetAuthorizationCode takes the redirect_uri parameter from the authorization URI. It
 * passes that value, the URI and the owner window handle to the native export, then stores the
 * returned string in _response. ResponseQuery parses that stored string as a query string. Call
 * GetAuthorizationCode before reading ResponseQuery, since the field starts out empty.
 */
using GoogleDrive.Tracer;
using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;

namespace GoogleDrive.Forms
{
    class Authentication_CEF
    {
        /// <summary>
        /// The Log instance.
        /// </summary>
        protected static readonly TraceSourceDecorated Log = new TraceSourceDecorated("GoogleDrive", System.Diagnostics.SourceLevels.Verbose, 1);

        /// <summary>
        /// Raw text from the native dialog. It only changes when the native call returns, so a call
        /// that throws before the assignment leaves any earlier response in place.
        /// </summary>
        string _response = "";

        public NameValueCollection ResponseQuery
        {
            // The string is parsed again on every read, and null counts as empty; for example, a
            // _response of "code=abc&state=1" gives ResponseQuery["code"] == "abc".
            get { return HttpUtility.ParseQueryString(_response ?? ""); }
        }        

        /// <summary>
        /// Unicode entry point in cef_dialog.dll that returns a pointer to a UTF-16 string, which
        /// the caller reads back with Marshal.PtrToStringUni.
        /// </summary>
        [DllImport("cef_dialog.dll", CharSet = CharSet.Unicode, EntryPoint = "GetAuthenticationResultFromCEFDialog")]
        public static extern System.IntPtr GetAuthenticationResultFromCEFDialog(
            [MarshalAs(UnmanagedType.LPWStr)] string reg_root,
            [MarshalAs(UnmanagedType.LPWStr)] string reg_value,
            [MarshalAs(UnmanagedType.LPWStr)] string loginUrl,
            [MarshalAs(UnmanagedType.LPWStr)] string redirectUrl,
            IntPtr parent,
            uint default_width,
            uint default_height);

        /// <summary>
        /// Gets the authorization response through the embedded browser login dialog.
        /// </summary>
        /// <param name="dataStoreName">Data store name</param>
        /// <param name="authUri">Authorization uri</param>
        /// <returns>True if a response was received</returns>
        public bool GetAuthorizationCode(string dataStoreName, string authUri, IWin32Window owner)
        {
            // Any exception is caught below and turned into a false result, such as a malformed or
            // relative authUri, a null owner, or the native DLL failing to load.
            try
            {
                var redirectUri = string.Empty;
                // new Uri throws for a null or relative authUri; ParseQueryString decodes the
                // parameter values, so an escaped redirect_uri comes out unescaped.
                NameValueCollection q = HttpUtility.ParseQueryString(new Uri(authUri).Query);
                if (q.Count > 0 && q["redirect_uri"] != null)
                {
                    redirectUri = q["redirect_uri"];
                }
                else
                {
                    // Without the parameter the native dialog still runs, but with an empty
                    // redirect URI.
                    Log.TraceData(System.Diagnostics.TraceEventType.Verbose, $"GetAuthorizationCode(). No redirect uri.");
                }

                // Width and height are passed as default, that is 0. A null returned pointer
                // becomes a null string, which the next check treats as no response.
                _response = Marshal.PtrToStringUni(GetAuthenticationResultFromCEFDialog(
                    dataStoreName,
                    Galtarix.PowerPDF.globals.globals.regKey_login_dlg_size, 
                    authUri,
                    redirectUri,
                    owner.Handle,
                    default,
                    default));

                if (!string.IsNullOrEmpty(_response))
                {
                    Log.TraceData(System.Diagnostics.TraceEventType.Verbose, $"GetAuthorizationCode(). Have the response.");

                    return true;
                }

                Log.TraceData(System.Diagnostics.TraceEventType.Verbose, $"GetAuthorizationCode(). Empty response.");
            }
            catch
            {
                Log.TraceData(System.Diagnostics.TraceEventType.Verbose, $"GetAuthorizationCode(). Unknown error.");
            }

            Log.TraceData(System.Diagnostics.TraceEventType.Verbose, $"GetAuthorizationCode(). Result: False.");
            return false;
        }
    }
}
