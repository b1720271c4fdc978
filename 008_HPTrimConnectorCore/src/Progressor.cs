/*
 * Singleton that shows the progress dialog modally for a job, owned by the connector's parent
 * window, and blocks the caller until the job finishes. The out parameter gives the caller the
 * live view model for the duration of the dialog, and Result keeps the job's last result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Interop;

namespace HPTrimConnectorCore
{
	public class Progressor 
	{
		private Dispatcher mainDispatcher;

		private static Progressor instance;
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

		private object result;
		public object Result { get { return result; } }

		public void ProgressAction(DoWorkEventHandler job, object parameters, out ProgressViewModel progressViewModel)
		{
			mainDispatcher = Dispatcher.CurrentDispatcher;
			progressViewModel = new ProgressViewModel() { Job = job, Parameters = parameters };
			ProgressDialog progressDialog = new ProgressDialog { DataContext = progressViewModel };
			
			WindowInteropHelper helper = new WindowInteropHelper(progressDialog);
			// Sets the native parent window as owner so that CenterOwner places the dialog over
			// the host application.
			helper.Owner = Connector.theConnector.ParentWindowToGet;
			
			progressDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			progressDialog.ShowDialog();
			// Copied before the model reference is dropped, so the result survives for later reads
			// of Result.
			result = progressViewModel.Result;

			// Because out aliases the caller's variable, this resets it; for example, Document's
			// static progressViewModel becomes null again, and later SetupProgress calls do
			// nothing.
			progressViewModel = null;
		}
	}
}
