/*
 * Code-behind for a modal progress dialog that runs one job on a BackgroundWorker once the window
 * has loaded. UpdateProgress and the setter properties may be called from any thread: they post to
 * the dispatcher captured at construction and swallow any errors. When no Cancelled handler is
 * attached, the Cancel button is hidden and the system menu is removed, so the user cannot close
 * the window. When the job completes, the window closes, raises Completed and stores the result
 * for the launcher.
 */
using DmsNetCommon.Properties;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace DmsNetCommon.Forms
{
    public partial class ProgressWindow
    {
        public delegate void UpdateProgressDelegate(int value);

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(nint hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(nint hwnd, int nIndex, int dwNewLong);

        const int GWL_STYLE = -16;
        const int WS_SYSMENU = 0x00080000;

        public void UpdateProgress(int value)
        {
            // Clamps the value to the progress bar's range of 0 to 100, so 150 shows as 100 and -5
            // shows as 0.
            value = Math.Max(0, Math.Min(value, 100));

            try
            {
                disp.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // The first value reported switches an indeterminate bar to a determinate
                        // one.
                        if (progressbar1.IsIndeterminate) progressbar1.IsIndeterminate = false;
                        progressbar1.Value = value;
                    }
                    catch { }
                }));
            }
            catch { }
        }

        public bool Indeterminate { set { try { disp.BeginInvoke(new Action(() => { try { progressbar1.IsIndeterminate = value; } catch { } })); } catch { } } }

        public string LabelText { set { try { disp.BeginInvoke(new Action(() => { try { labelInfo.Content = value; } catch { } })); } catch { } } }

        public object DoWorkParameter { get; set; }

        /// <summary>
        /// Captured on the thread that constructs the window, and that thread is where every later
        /// update is posted.
        /// </summary>
        System.Windows.Threading.Dispatcher disp = Dispatcher.CurrentDispatcher;

        public ProgressWindow()
        {
            InitializeComponent();
            SetFlowDirection();
            progressbar1.Value = 0.0;
        }
        void SetFlowDirection()
        {
            FlowDirection = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        public object DoWorkResult = null;

        public event EventHandler Cancelled;
        public event DoWorkEventHandler DoWork;
        public event RunWorkerCompletedEventHandler Completed;

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (Cancelled != null)
            {
                Cancelled?.Invoke(this, new EventArgs());
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Cancelled == null)
            {
                // Hide a little, if not possible to cancel
                //
                buttonCancel.Visibility = Visibility.Hidden;
                buttonCancel.IsEnabled = false;

                var handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                // Clearing WS_SYSMENU removes the system menu from the title bar, together with
                // its close button.
                SetWindowLong(handle, GWL_STYLE, GetWindowLong(handle, GWL_STYLE) & ~WS_SYSMENU);
            }
            else
            {
                buttonCancel.Content = DmsNetCommon.Properties.Resources.Button_Cancel;
            }

            // Because the worker starts only in Loaded, the job begins after the window is shown;
            // DoWorkParameter reaches the handler as DoWorkEventArgs.Argument.
            BackgroundWorker worker = new();
            if (DoWork != null) worker.DoWork += DoWork;
            worker.RunWorkerCompleted += RunWorkerCompleted;
            worker.RunWorkerAsync(DoWorkParameter);
        }

        void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Close only ends the modal loop, and ShowDialog returns after this handler finishes,
            // so DoWorkResult is set before ProgressLauncher.Start reads it.
            Close();
            if (Completed != null) Completed?.Invoke(this, e);
            // A failed job throws here, out of ShowDialog and ProgressLauncher.Start, whose
            // callers catch it and report the error.
            DoWorkResult = e.Result;
        }
    }
}
