/*
 * A form that takes a ProgressViewModel through Tag, runs its Job on a BackgroundWorker once
 * loaded, and closes itself when the job ends.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using NDEConnectorCore.Properties;

namespace NDEConnectorCore
{
    public partial class ProgressDlgWF : Form
    {
        public ProgressDlgWF()
        {
            InitializeComponent();
            
        }
        private void ProgressDlgWF_Load(object sender, EventArgs e)
        {
            Text = Resources.DialogTitle;
            var vm = Tag as ProgressViewModel;

            // With no view model or job the form closes at once, leaving any result untouched.
            if (vm == null || vm.Job == null)
            {
                Close();
                return;
            }

            BackgroundWorker optWorker = new BackgroundWorker();
            // The job receives vm.Parameters as its argument and reports its output through the
            // event's Result.
            optWorker.DoWork += vm.Job;
            optWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            optWorker.RunWorkerAsync(vm.Parameters);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The result is copied only when the job neither threw nor was cancelled; otherwise
            // the view model's Result stays as it was.
            if (e.Error == null && !e.Cancelled)
                (Tag as ProgressViewModel).Result = e.Result;
            Close();
        }


    }
    
}
