/*
 * Exposes a COM class under the ProgId OnBaseConnector.Connector that implements IDMSConnector and
 * IPropertyPageHandler by forwarding each call to the Connector held in the connector field. Init
 * must run first, since it creates that object and the other members dereference it directly. The
 * static constructor hooks an assembly resolver that loads dependencies from an OnBase subfolder
 * or from two folders up, then points the shared trace source at a log file. COM registration
 * adds, and unregistration deletes, a key named after the ProgId under HKLM Software.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using Microsoft.Win32;

using OnBaseConnectorCore;
using DMSConnector;

namespace OnBaseConnectorWrapper
{
	[Guid("5F3CDF48-A7B3-45E1-BD63-9BE8D79954A1")]
	[ProgId("OnBaseConnector.Connector")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public partial class ConnectorWrapper : IDMSConnector, IPropertyPageHandler
	{

		public static readonly string ConnectorSubFolder = "OnBase";
		/// <summary>
		/// Runs during COM registration with the type being registered; the key it creates is named
		/// by that type's ProgIdAttribute.
		/// </summary>
		[ComRegisterFunction]
		public static void RegisterAsConnector(Type t)
		{
			// Builds HKLM\Software\QualaTia\Connectors\<ProgId> one level at a time; each level is
			// opened writable or created, so registering again leaves existing keys in place.
			OpenOrCreateSubkey(
					OpenOrCreateSubkey(
							OpenOrCreateSubkey(
									OpenOrCreateSubkey(Registry.LocalMachine, "Software"),
									"QualaTia"),
							"Connectors"),
					GetProgId(t));

		}

		[ComUnregisterFunction]
		public static void UnregisterAsConnector(Type t)
		{
			// This DeleteSubKey overload throws when the key is absent, so unregistering a type
			// that was never registered fails; registry names ignore case, so the different casing
			// here still matches the key created above.
			Registry.LocalMachine.DeleteSubKey(@"Software\Qualatia\Connectors\" + GetProgId(t));
		}
		/// <summary>
		/// Read once at type initialization; First would throw without a ProgIdAttribute, which
		/// this class carries.
		/// </summary>
		static string strProgId = ((ProgIdAttribute)(typeof(ConnectorWrapper).GetCustomAttributes(typeof(ProgIdAttribute), true).First())).Value;

		/// <summary>
		/// Kept static so the AssemblyResolve handler is added at most once per application domain.
		/// </summary>
		static bool bResolverAttached = false;
		/// <summary>
		/// Shared by every instance; SetLog replaces its listeners and switch.
		/// </summary>
		static System.Diagnostics.TraceSource Log = new System.Diagnostics.TraceSource("OnBaseConnectorWrapper");

		/// <summary>
		/// Opens the child writable, creating it when absent; a null result from CreateSubKey
		/// becomes a COMException, which aborts registration.
		/// </summary>
		private static RegistryKey OpenOrCreateSubkey(RegistryKey parent, string name)
		{
			RegistryKey key = parent.OpenSubKey(name, true);
			if (key == null)
			{
				key = parent.CreateSubKey(name);
				if (key == null)
					throw new COMException("Can't register connector!");
			}
			return key;
		}

		/// <summary>
		/// Throws InvalidOperationException when the type carries no ProgIdAttribute, because First
		/// finds nothing.
		/// </summary>
		public static string GetProgId(Type t)
		{
			return ((ProgIdAttribute)(t.GetCustomAttributes(typeof(ProgIdAttribute), true).First())).Value;
		}

		/// <summary>
		/// Null before Init or when the inner connector does not implement IPropertyPageHandler;
		/// the four page methods at the end then throw NullReferenceException.
		/// </summary>
		private IPropertyPageHandler pph
		{
			get { return connector as IPropertyPageHandler; }
		}
		/// <summary>
		/// Event id passed with every trace call in this class.
		/// </summary>
		const int LogID = 1;
		/// <summary>
		/// Replaces all existing listeners with the given one; the level string is parsed by
		/// SourceSwitch, so "verbose" lets every event type through.
		/// </summary>
		public static void SetLog(TextWriterTraceListener listener, string level)
		{
			Log.Listeners.Clear();
			Log.Listeners.Add(listener);
			Log.Switch = new SourceSwitch("OnBaseSwitch", level);
		}

		static ConnectorWrapper()
		{
			// Hooked before any other work here, so assembly loads triggered by the rest of this
			// constructor and by later instances already go through Wrapper_AssemblyResolve.
			if (!bResolverAttached)
				AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Wrapper_AssemblyResolve);
			bResolverAttached = true;

			string strFileLog = DmsNetCommon.LogHelper.LogFile("OnBase", null);
			// With no log file configured, the trace source keeps its default listeners and
			// switch.
			if (!string.IsNullOrEmpty(strFileLog))
			{
				string strExt = Path.GetExtension(strFileLog);
				// Inserts .w before the extension, so C:\logs\OnBase.log becomes
				// C:\logs\OnBase.w.log; a name without an extension just gets .w appended.
				string strFileW = Path.ChangeExtension(strFileLog, ".w" + strExt);
				// Makes TraceSource flush each listener after every event, so the file stays
				// current even if the process ends abruptly.
				Trace.AutoFlush = true;
				TextWriterTraceListener listener = new TextWriterTraceListener(strFileW);
				listener.TraceOutputOptions = listener.TraceOutputOptions | TraceOptions.DateTime | TraceOptions.ThreadId;
				ConnectorWrapper.SetLog(listener, "verbose");
			}
			Log.TraceEvent(TraceEventType.Information, LogID, "static OnBaseConnector.ConnectorWrapper out");
		}

		/// <summary>
		/// Three outcomes: an empty string when the HKCU key is missing, null when its
		/// OnBaseConnector value is missing, empty or not a string, and otherwise the path with W
		/// before the extension, so C:\logs\OnBase.log gives C:\logs\OnBaseW.log.
		/// </summary>
		public static string LogFileNameFromReg
		{
			get
			{
				string LogFile = "";
				string strKeyStorage = @"Software\Galtarix\PDF\Logs";
				RegistryKey rkStorage = Registry.CurrentUser.OpenSubKey(strKeyStorage, false);
				if (rkStorage == null)
					return "";

				LogFile = rkStorage.GetValue("OnBaseConnector") as string;
				if (!string.IsNullOrEmpty(LogFile))
				{
					string strDir = Path.GetDirectoryName(LogFile);
					string strName = Path.GetFileNameWithoutExtension(LogFile);
					string strExt = Path.GetExtension(LogFile);
					string logFileW = Path.Combine(strDir, strName + "W");
					if (!string.IsNullOrEmpty(strExt))
						logFileW += strExt;
					return logFileW;
				}
				else
					return null;
			}
		}

		public string ConnectorName
		{
			get
			{
				return connector.ConnectorName;
			}
		}

		public string DocAddNew(string sourceFile, string title, string[] docProperties)
		{
			return connector.DocAddNew(sourceFile, title, docProperties);
		}

		/// <summary>
		/// The inner connector takes the reason as an int, so CLOSE_NORMAL passes 0 and
		/// CLOSE_CANNOTOPEN passes 1.
		/// </summary>
		public void DocClose(string docId, CloseReason reason)
		{
			connector.DocClose(docId, (int)reason);
		}

		public string DocGetLocalFile(string docId)
		{
			return connector.DocGetLocalFile(docId);
		}

		public DMSConnector.OpenMode DocGetOpenMode(string docId)
		{
			return connector.DocGetOpenMode(docId);
		}

		public string DocGetTitle(string docId)
		{
			return connector.DocGetTitle(docId);
		}

		public void DocModified(string docId)
		{
			connector.DocModified(docId);
		}

		public void DocOpen(string docId, DMSConnector.OpenMode mode)
		{
			connector.DocOpen(docId, mode);
		}

		public void DocPrepareSave(string docId, int menuItemId, string[] docProperties, out string targetFileName)
		{
			connector.DocPrepareSave(docId, menuItemId, docProperties, out targetFileName);
		}

		public void DocSave(string docId, string targetFileName, out string newDocId)
		{
			connector.DocSave(docId, targetFileName, out newDocId);
		}

		public void DocSelectFiles(DMSConnector.SelectType type, int MenuIndex, out string[] docIds)
		{
			connector.DocSelectFiles(type, MenuIndex, out docIds);
		}

		public string FileIsFromDms(string localFile)
		{
			string strRes = connector.FileIsFromDms(localFile);
			// An empty or null id from the inner connector becomes a COMException, so COM callers
			// receive a failure HRESULT rather than an empty string.
			if (string.IsNullOrEmpty(strRes))
				throw new COMException("DocumentID is invalid.");

			return strRes;
		}

		/// <summary>
		/// Answers only when this code runs from a file named OnBaseConnector, in any letter case;
		/// otherwise it returns null so other handlers or default probing decide.
		/// </summary>
		public static System.Reflection.Assembly Wrapper_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Log.TraceEvent(TraceEventType.Information, LogID, "Wrapper_AssemblyResolve in: " + ((string.IsNullOrEmpty(args.Name)) ? "string.empty" : args.Name));
			// If we didn't specify the right assembly, we don't want the default case assume we are calling ourself.
			System.Reflection.Assembly executing_assembly = System.Reflection.Assembly.GetExecutingAssembly();
			if (String.Compare(Path.GetFileNameWithoutExtension(executing_assembly.Location), "OnBaseConnector", true) != 0)
			{
				Log.TraceEvent(TraceEventType.Information, LogID, "Wrapper_AssemblyResolve out1: null");
				return null;
			}
			var dir = Path.GetDirectoryName(executing_assembly.Location);

			// Find the desired assembly's name
			int comma_index = args.Name.IndexOf(',');
			string redirect_assembly_name = (comma_index > 0) ? args.Name.Substring(0, comma_index) : Path.ChangeExtension(args.Name, "");

			// First candidate is the OnBase subfolder beside this assembly, for example
			// C:\App\bin\x86\OnBase\Foo.Core.dll.
			string fileName = Path.Combine(dir, ConnectorSubFolder, redirect_assembly_name + ".dll");
			Log.TraceEvent(TraceEventType.Information, LogID, "fileName: " + fileName);
			if (File.Exists(fileName))
			{
				Assembly assembly = Assembly.LoadFrom(fileName);
				Log.TraceEvent(TraceEventType.Information, LogID, "Wrapper_AssemblyResolve out2: " + ((string.IsNullOrEmpty(assembly.Location)) ? "string.empty" : assembly.Location));
				return assembly;
			}

			// Second candidate is two folders up, normalized by GetFullPath, so from
			// C:\App\bin\x86 it probes C:\App\Foo.Core.dll.
			fileName = Path.GetFullPath(Path.Combine(dir, @"..\..", redirect_assembly_name + ".dll"));
			Log.TraceEvent(TraceEventType.Information, LogID, "fileName: " + fileName);
			if (File.Exists(fileName))
			{
				Assembly assembly = Assembly.LoadFrom(fileName);
				Log.TraceEvent(TraceEventType.Information, LogID, "Wrapper_AssemblyResolve out4: " + ((string.IsNullOrEmpty(assembly.Location)) ? "string.empty" : assembly.Location));
				return assembly;
			}

			// If we got here, by the default the requesting assembly will be our own, so return our own assembly.
			Log.TraceEvent(TraceEventType.Information, LogID, "Wrapper_AssemblyResolve out3:" + System.Reflection.Assembly.GetExecutingAssembly());
			// Only an exact full-name match with this assembly is satisfied here; any other
			// request gets null and stays unresolved by this handler.
			return (System.Reflection.Assembly.GetExecutingAssembly().FullName == args.Name) ?
					System.Reflection.Assembly.GetExecutingAssembly() : null;
		}

		/// <summary>
		/// Each call builds a fresh Connector, replacing any earlier one. Exceptions from
		/// construction or from its Init are logged at Information level and swallowed, so the COM
		/// caller sees success; connector is left unchanged if construction failed, or set but not
		/// initialized if Init failed.
		/// </summary>
		public void Init(object application, string LangCode)
		{
			Log.TraceEvent(TraceEventType.Information, LogID, "OnBaseWrapper.Init() in");
			try
			{
				connector = new Connector();
				Log.TraceEvent(TraceEventType.Information, LogID, "Connector created");
				connector.Init(application, LangCode);
				Log.TraceEvent(TraceEventType.Information, LogID, "Connector initialized");
			}
			catch (Exception ex)
			{
				Log.TraceEvent(TraceEventType.Information, LogID, "Exception: " + (string.IsNullOrEmpty(ex.Message) ? "string.empty" : ex.Message));
			}
		}

		public void MenuAction(int menuItemId, string docId)
		{
			connector.MenuAction(menuItemId, docId);
		}

		public bool MenuGetItemState(int menuItemId, string docId)
		{
			return connector.MenuGetItemState(menuItemId, docId);
		}

		public void MenuGetMenuItem(int num, out int menuItemId, out string text, out string tooltip, out bool isPartOfToolbar, out DMSConnector.CallbackType cbType, out int hIconBig, out int hIconSmall, out bool enabledWithoutDoc)
		{
			// The inner connector reports the callback type as a plain int; the cast has no range
			// check, so 0 through 6 map to CALLBACK_SEPARATOR through CALLBACK_ATTACHFROM and any
			// other value passes through unnamed.
			int cbtype;
			connector.MenuGetMenuItem(num, out menuItemId, out text, out tooltip, out isPartOfToolbar, out cbtype, out hIconBig, out hIconSmall, out enabledWithoutDoc);
			cbType = (DMSConnector.CallbackType)cbtype;
		}

		public void MenuGetNumberOfItems(out int num, out string menuTitle)
		{
			connector.MenuGetNumberOfItems(out num, out menuTitle);
		}

		/// <summary>
		/// Write-only; each value is handed straight to the inner connector.
		/// </summary>
		public int ParentWindow
		{
			set
			{
				connector.ParentWindow = value;
			}
		}

		/// <summary>
		/// Returns the inner connector's own handler rather than this wrapper, even though the
		/// wrapper also implements IPropertyPageHandler through pph.
		/// </summary>
		public IPropertyPageHandler PropertyPageHandler
		{
			get { return connector.PropertyPageHandler; }
		}

		public void Shutdown()
		{
			// Failures are only logged, including the NullReferenceException raised when Init
			// never created the connector, so Shutdown does not pass exceptions to the COM host.
			try
			{
				connector.Shutdown();
			}
			catch (Exception ex)
			{
				Log.TraceEvent(TraceEventType.Information, LogID, "Shutdown() Exception:" + ex.ToString());
			}
		}

		/// <summary>
		/// The four page methods forward to pph, the inner connector cast to IPropertyPageHandler.
		/// </summary>
		public void CheckData(int hWnd)
		{
			pph.CheckData(hWnd);
		}

		public int Create(int parenthWnd)
		{
			return pph.Create(parenthWnd);
		}

		public void ShowHelp(int hWnd)
		{
			pph.ShowHelp(hWnd);
		}

		public void UpdateData(int hWnd)
		{
			pph.UpdateData(hWnd);
		}
	}
}
