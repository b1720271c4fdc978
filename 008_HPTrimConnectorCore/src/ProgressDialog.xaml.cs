/*
 * Modal window that, once loaded, runs the view model's Job on a BackgroundWorker with its
 * Parameters. When the job completes, it copies e.Result back into the model and closes itself,
 * which ends ShowDialog in Progressor.
 */
using System.Windows;
using System.ComponentModel;

namespace HPTrimConnectorCore
{
	/// <summary>
	/// Interaction logic for ProgressView.xaml
	/// </summary>
	public partial class ProgressDialog : Window
	{
		public ProgressDialog()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			ProgressViewModel vm = this.DataContext as ProgressViewModel;
			// With nothing to run the window closes at once, so ShowDialog returns immediately and
			// Result stays null.
			if (vm == null || vm.Job == null)
			{
				this.Close();
				return;
			}

			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += vm.Job;

			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

      worker.RunWorkerAsync(vm.Parameters);
    }

		/// <summary>
		/// Runs on the thread that started the worker, so the window can be closed here directly.
		/// </summary>
		void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			(this.DataContext as ProgressViewModel).Result = e.Result;
			this.Close();
		}
	}
}
