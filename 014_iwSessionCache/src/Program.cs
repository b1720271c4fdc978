/*
 * Starts one session-cache process per cookie GUID given on the command line as /guid:<value>.
 * Main parses the GUID and takes a named mutex for it, so a second launch with the same GUID only
 * logs and returns. The first launch runs the message loop through WAppContext until the
 * application exits.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using weldaVo.Utilities;

namespace iwSessionCache
{
    static class Program
    {
        private const string TOKEN_GUID = "/guid:";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            #region get guid.

            Guid cookieGuid = Guid.Empty;
            foreach (var item in args)
            {
                if(item.StartsWith(TOKEN_GUID, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first /guid: argument counts, and the prefix matches in any letter
                    // case; an unparsable value leaves cookieGuid as Guid.Empty, which the check
                    // below rejects.
                    Guid.TryParse(item.Substring(TOKEN_GUID.Length), out cookieGuid);
                    break;
                }
            }
            if(cookieGuid == Guid.Empty)
            {
                Log.Error("invalid guid parameter");
                return;
            }

            #endregion

            // The Local\ prefix scopes the mutex to the current login session, and the GUID in
            // braces gives each cookie its own name.
            Mutex mutex = new Mutex(true, string.Format(@"Local\{{{0}}}", cookieGuid.ToString()));
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                var context = new WAppContext(cookieGuid);
                Application.Run(context);

                mutex.ReleaseMutex();
            }
            else
            {
                Log.Info("session cache process is running");
            }
        }
    }
}
