using System.ComponentModel;
using System.Windows.Threading;

namespace NDEConnectorCore
{
    /// <summary>
    /// Runs a job behind a modal progress dialog and keeps the job's result.
    /// </summary>
    public class Progressor
    
    {
        private ProgressViewModel progressViewModel;
        private Dispatcher mainDispatcher;
        private static Progressor instance;

        private object result;

        public object Result => result;

        /// <summary>
        /// Created lazily on first access.
        /// </summary>
        public static Progressor Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Progressor();
                }

                return instance;
            }
        }

        /// <summary>
        /// Blocks until the dialog closes. Result then holds the job's result, or null if the
        /// dialog closed without running the job or the job failed.
        /// </summary>
        public void ProgressAction(DoWorkEventHandler job, object parameters, string label)
        {
            mainDispatcher = Dispatcher.CurrentDispatcher;

            progressViewModel = new ProgressViewModel
            {
                Job = job,
                Parameters = parameters,
                LabelText = label
            };


            var win = new ProgressDlgWF();
            win.Tag = progressViewModel;
            win.ShowDialog();
            result = progressViewModel.Result;
            
        }
    }
}
