/*
 * Ties a WSessionCache to the lifetime of the Windows Forms message loop: the constructor starts
 * it and the ApplicationExit handler stops it. If construction or Start fails, the context exits
 * as soon as the loop first goes idle.
 */
using System;
using System.Windows.Forms;
using weldaVo.Utilities;

namespace iwSessionCache
{
    public class WAppContext : ApplicationContext
    {
        private WSessionCache Session { get; set; }

        public WAppContext(Guid cookie)
        {
            Application.ApplicationExit += new EventHandler(Application_ApplicationExit);

            bool fail = false;
            try
            {
                Session = new WSessionCache(cookie);
                if (Session.Start() == false)
                {
                    fail = true;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex, "WAppContext");
                fail = true;
            }

            if (fail == true)
            {
                // Application.Exit is put off until the first Idle event so it runs inside the
                // loop that Application.Run starts; the handler unsubscribes itself first so it
                // fires only once.
                Application.Idle += ExitOnIdle;
            }
        }

        private void ExitOnIdle(object sender, EventArgs e)
        {
            Application.Idle -= ExitOnIdle;
            Application.Exit();
        }

        protected void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Session is null here when the WSessionCache constructor threw.
            try
            {
                // cleanup for session cache.
                Session?.Stop();
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex, "WAppContext");
            }
        }
    }
}
