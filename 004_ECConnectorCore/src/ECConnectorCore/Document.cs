using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using CALNERO;
using DMSConnector;
using DmsNetCommon;
using ECConnectorCore.Properties;
using EnterpriseConnectSDK;

namespace ECConnectorCore
{
	/// <summary>
	/// Wraps one Enterprise Connect document for the time it is open in the host, and tracks the
	/// local copy, open mode and reservation so that Close can undo what Open did.
	/// </summary>
	public class Document
	{
		protected string _uniqueId = Guid.NewGuid().ToString();
		protected string _localFileName;
		protected DOCSTATE _state;
		protected DMSConnector.OpenMode _openMode = DMSConnector.OpenMode.OPEN_NONE;
		protected DocId ECDoc;
		private const int LogID = 1;

		private bool silentOverWrite = false;
		private ISaveContext saveContext;
		private static ProgressViewModel progressViewModel;

		private static TraceSource Log = new TraceSource("Document");

		protected bool HasUserApprovedReadOnly { get; set; }

		/// <summary>
		/// Per instance, not per repository item: two Documents for the same DocId differ.
		/// </summary>
		public string UniqueId { get { return _uniqueId; } }

		public string Title
		{
			get
			{
				string docTitle = Path.GetFileNameWithoutExtension(EnterpriseConnect.Instance.GetTitle(ECDoc));
				if (OpenMode == DMSConnector.OpenMode.OPEN_READONLY && HasUserApprovedReadOnly)
					docTitle += Resources.ReadOnlyPostfix;
				return docTitle;
			}
		}

		public DocId OTDoc { get { return ECDoc; } }
		public string LocalFileName { get { return _localFileName; } }
		public DMSConnector.OpenMode OpenMode { get { return _openMode; } }
		public bool IsReserved { get; private set; }

		/// <summary>
		/// The document is the SDK's own local copy (recognised by FileIsFromDms): it is worked on
		/// in place and Close leaves it.
		/// </summary>
		public bool HandleAsLocalFile { get; private set; }

		public Document(DocId docId)
		{
			ECDoc = docId;
		}

		public Document(DocId docId, string localFile) : this(docId)
		{
			_openMode = (File.GetAttributes(localFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly
				? DMSConnector.OpenMode.OPEN_READONLY : DMSConnector.OpenMode.OPEN_READWRITE;
			_localFileName = localFile;
			HandleAsLocalFile = true;
		}

		public static void SetLog(TextWriterTraceListener listener, string level)
		{
			Log.Listeners.Clear();
			Log.Listeners.Add(listener);
			Log.Switch = new SourceSwitch("DocSwitch", level);
		}

		/// <summary>
		/// Runs the job on a worker behind the modal progress dialog; returns the job's result.
		/// </summary>
		private static object RunWithProgress(DoWorkEventHandler job, object parameters)
		{
			progressViewModel = new ProgressViewModel { Job = job, Parameters = parameters };
			ProgressDialog dialog = new ProgressDialog { DataContext = progressViewModel };
			new WindowInteropHelper(dialog).Owner = Connector.theConnector.ParentWindowToGet;
			dialog.ShowDialog();
			object result = progressViewModel.Result;
			progressViewModel = null;
			return result;
		}

		private static void SetupProgress(string text)
		{
			if (progressViewModel != null)
			{
				progressViewModel.LabelText = text;
				progressViewModel.IsEndless = true;
			}
		}

		public void OpenAndProgress(DMSConnector.OpenMode mode)
		{
			RunWithProgress((s, e) => { try { Open((DMSConnector.OpenMode)e.Argument); } catch (Exception ex) { Fail(ConnectorOperationResultID.OpenFailed, ex); } }, mode);
		}

		private static void Fail(ConnectorOperationResultID id, Exception ex)
		{
			Log.TraceEvent(TraceEventType.Error, LogID, id + ": " + ex.Message);
			Connector.OperationResult = new COR_GeneralError(id, ex.Message);
		}

		/// <summary>
		/// Reserves the document for read-write (or asks to open it read-only when another user
		/// holds it) and downloads a local copy. Every early return sets Connector.OperationResult.
		/// </summary>
		public void Open(DMSConnector.OpenMode mode)
		{
			Log.TraceData(TraceEventType.Verbose, LogID, "Open in");
			SetupProgress(Resources.ProgressOpening);
			if (_openMode != DMSConnector.OpenMode.OPEN_READONLY)
				_openMode = mode;
			string reserver = null;

			if (_openMode == DMSConnector.OpenMode.OPEN_READWRITE)
			{
				if (Connector.theConnector.GetDocumentsByOTId(ECDoc).Any(d => d._openMode == DMSConnector.OpenMode.OPEN_READWRITE && d._uniqueId != _uniqueId))
				{
					Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.AlreadyOpened);
					return;
				}
				reserver = EnterpriseConnect.Instance.GetReserver(ECDoc);
				// The user's own earlier reservation counts as this one's, for Close.
				if (reserver == null || reserver == Environment.UserName)
				{
					if (reserver == null)
						EnterpriseConnect.Instance.Reserve(ECDoc);
					IsReserved = true;
				}
				else
				{
					if (MessageBox.Show(new WindowWrapper(Connector.theConnector.ParentWindowToGet), string.Format(Resources.OpenReadOnlyP1, Title),
						Resources.DialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					{
						Connector.OperationResult = new COR_Canceled();
						return;
					}
					_openMode = DMSConnector.OpenMode.OPEN_READONLY;
					HasUserApprovedReadOnly = true;
				}
			}

			if (string.IsNullOrEmpty(_localFileName))
				_localFileName = TempFileHandler.GenerateUniqueTempFileNameInFolder(Connector.theConnector.TempRoot, EnterpriseConnect.Instance.GetTitle(ECDoc));
			try
			{
				EnterpriseConnect.Instance.Download(ECDoc, _localFileName);
			}
			catch (Exception ex)
			{
				Fail(ConnectorOperationResultID.OpenFailed, ex);
				// Only a reservation that this open took is given back.
				if (IsReserved && reserver == null)
				{
					EnterpriseConnect.Instance.Unreserve(ECDoc);
					IsReserved = false;
				}
				return;
			}
			_state = DOCSTATE.FROMDMS;
			if (_openMode == DMSConnector.OpenMode.OPEN_READONLY)
				File.SetAttributes(_localFileName, File.GetAttributes(_localFileName) | FileAttributes.ReadOnly);
			Log.TraceData(TraceEventType.Verbose, LogID, "Open out");
		}

		/// <summary>
		/// Unreserves only when forced by PDFProDMS.ini; removes the downloaded copy, never the
		/// SDK's own local file.
		/// </summary>
		public void Close()
		{
			try
			{
				if (IsReserved && Connector.ForcedUnreserve)
					EnterpriseConnect.Instance.Unreserve(ECDoc);
				if (!string.IsNullOrEmpty(_localFileName) && !HandleAsLocalFile && File.Exists(_localFileName))
				{
					File.SetAttributes(_localFileName, File.GetAttributes(_localFileName) & ~FileAttributes.ReadOnly);
					Directory.Delete(Path.GetDirectoryName(_localFileName), true);
				}
			}
			catch (Exception ex)
			{
				Log.TraceEvent(TraceEventType.Error, LogID, "Close: " + ex.Message);
			}
			_localFileName = null;
			_state = DOCSTATE.CLOSED;
			_openMode = DMSConnector.OpenMode.OPEN_NONE;
		}

		/// <summary>
		/// Asks the SDK's save dialog where to save: a new version of this document, or a new one.
		/// A read-only document can only go to a new one.
		/// </summary>
		public bool PrepareSave(IntPtr hwnd, string baseDir)
		{
			string name = EnterpriseConnect.Instance.GetTitle(ECDoc);
			DocId target = _openMode == DMSConnector.OpenMode.OPEN_READONLY ? null : ECDoc;
			saveContext = EnterpriseConnect.Instance.Api.SaveDlg(name, new[] { Utils.SaveFilterByExtension(Path.GetExtension(name)) }, target);
			if (saveContext == null)
				Connector.OperationResult = new COR_Canceled();
			return saveContext != null;
		}

		public void PrepareSilentOverwrite(bool value)
		{
			silentOverWrite = value;
		}

		/// <summary>
		/// Stores the file where PrepareSave pointed. A new version of this document gives null; a
		/// new document gives its Document.
		/// </summary>
		public Document SaveAndProgress(string targetFileName)
		{
			return RunWithProgress((s, e) => e.Result = Save((string)e.Argument), targetFileName) as Document;
		}

		public Document Save(string targetFileName)
		{
			SetupProgress(Resources.ProgressSaving);
			DocId saved = EnterpriseConnect.Instance.Api.ExecuteSave(saveContext, targetFileName);
			if (saved == null)
			{
				Connector.OperationResult = new COR_GeneralError(_openMode == DMSConnector.OpenMode.OPEN_READWRITE ? ConnectorOperationResultID.NewVersionFailed : ConnectorOperationResultID.CreateFailed);
				return null;
			}
			return saved.ItemID == ECDoc.ItemID ? null : new Document(saved);
		}

		public static Document CreateNewDocumentAndProgress(IntPtr hwnd, string baseDir, string sourceFile, string title)
		{
			ISaveContext sc = EnterpriseConnect.Instance.Api.SaveDlg(title, new[] { Utils.SaveFilterByExtension(Path.GetExtension(sourceFile)) });
			if (sc == null)
			{
				Connector.OperationResult = new COR_Canceled();
				return null;
			}
			return RunWithProgress((s, e) => e.Result = CreateNewDocument(sc, (string)e.Argument), sourceFile) as Document;
		}

		public static Document CreateNewDocument(ISaveContext sc, string sourceFile)
		{
			SetupProgress(Resources.ProgressCreating);
			DocId created = EnterpriseConnect.Instance.Api.ExecuteSave(sc, sourceFile);
			if (created == null)
			{
				Connector.OperationResult = new COR_GeneralError(ConnectorOperationResultID.CreateFailed);
				return null;
			}
			return new Document(created);
		}

		/// <summary>
		/// Always returns an array, empty when nothing was chosen.
		/// </summary>
		public static Document[] SelectFiles(IntPtr hwnd, SelectType selectType)
		{
			DocId[] ids = EnterpriseConnect.Instance.Api.OpenDlg(selectType != SelectType.SELECT_SINGLE_FILE, Utils.OpenFilterAllFiles());
			return (ids ?? new DocId[0]).Select(id => new Document(id)).ToArray();
		}
	}
}
