namespace ExtensibilityExample.Helpers
{
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Allows to make waiting of some action execution
    /// </summary>
    public class Waiter
    {
        /// <summary>
        /// represets a function returns a bool value
        /// </summary>
        public delegate bool BoolFunction();

        /// <summary>
        /// A function allows to wait while event finish execution
        /// </summary>
        public static bool Wait(ManualResetEvent finished)
        {
            try
            {
                // Waits in slices of 100 ms and pumps the message loop between them, so the window
                // stays responsive; messages handled here can run other handlers while the caller
                // is still waiting.
                while (!finished.WaitOne(100))
                {
                    Application.DoEvents();
                }
            }
            catch { }

            // Returns true both when the event was signalled and when waiting failed, because the
            // catch swallows every exception.
            return true;
        }
    }
}
