/*
 * Shows a progress window while the job in its ProgressViewModel runs on a BackgroundWorker, then
 * closes itself when the job ends.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace ECConnectorCore
{
	/// <summary>
	/// Interaction logic for ProgressView.xaml
	/// </summary>
	public partial class ProgressDialog : Window
	{
		public ProgressDialog()
		{
			InitializeComponent();
			SetFlowDirection();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var viewModel = DataContext as ProgressViewModel;
			// Without a view model or job there is nothing to run, so the window closes at once.
			if (viewModel == null || viewModel.Job == null)
			{
				Close();
				return;
			}
			var worker = new BackgroundWorker();
			worker.DoWork += viewModel.Job;
			worker.RunWorkerCompleted += worker_RunWorkerCompleted;
			worker.RunWorkerAsync(viewModel.Parameters);
		}

		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			var viewModel = DataContext as ProgressViewModel;
			// An error goes to Connector.OperationResult instead of Result; a cancelled run leaves
			// Result untouched.
			if (e.Error != null)
				Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.UnknownError, e.Error.Message);
			else if (!e.Cancelled)
				viewModel.Result = e.Result;
			Close();
		}

		private void SetFlowDirection()
		{
			FlowDirection = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
		}
	}
}
