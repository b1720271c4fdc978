/*
 * Opens a modal progress window owned by a native parent window and wires the caller's work,
 * cancel and completion handlers to it. It then blocks until the window closes and returns the
 * result of the work.
 */
using DmsNetCommon.GenericTypes;
using System;
using System.ComponentModel;
using System.Windows.Interop;

namespace DmsNetCommon.Forms
{
    public static class ProgressLauncher
    {
        static ProgressWindow progressWindow;

        public static object Start(
            WindowWrapper parent,
            string title,
            string labelText,
            DoWorkEventHandler doWork,
            object doWorkParameter,
            EventHandler doCancelled = null,
            RunWorkerCompletedEventHandler doCompleted = null,
            bool indeterminate = false
            )
        {
            // The static field is replaced on every call, so it refers only to the most recently
            // started window.
            progressWindow = new ProgressWindow();

            var handle = new WindowInteropHelper(progressWindow);
            handle.Owner = parent.Handle;

            if (doWork != null) progressWindow.DoWork += doWork;

            if (doCompleted != null) progressWindow.Completed += doCompleted;

            if (doCancelled != null) progressWindow.Cancelled += doCancelled;

            // A ProgressData argument receives the window's UpdateProgress, so the worker can
            // report a percentage from its background thread.
            if (doWorkParameter is ProgressData) (doWorkParameter as ProgressData).UpdateProgress = new Action<int>(progressWindow.UpdateProgress);

            progressWindow.DoWorkParameter = doWorkParameter;

            if (progressWindow.Owner == null) progressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            if (!string.IsNullOrEmpty(title)) progressWindow.Title = title;

            if (!string.IsNullOrEmpty(labelText)) progressWindow.LabelText = labelText;

            progressWindow.Indeterminate = indeterminate;

            progressWindow.ShowDialog();

            return progressWindow.DoWorkResult;
        }

    }

    /// <summary>
    /// Passed in as the work argument, this carries the progress callback that
    /// ProgressLauncher.Start fills in.
    /// </summary>
    public class ProgressData
    {
        public Action<int> UpdateProgress { get; set; }
    }

}
