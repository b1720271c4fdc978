using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HPTrimConnectorCore
{
	/// <summary>
	/// The connector's page in the host's settings dialog: a child window that the host's later
	/// calls find again by its handle. The connector has no settings of its own to show on it.
	/// </summary>
	public class PropertySheet2 : Form
	{
		protected static Dictionary<IntPtr, PropertySheet2> sheetList = new Dictionary<IntPtr, PropertySheet2>();
		private Connector m_conn;

		private const int WS_CHILD = 0x40000000;

		public PropertySheet2(Connector conn)
		{
			m_conn = conn;
			sheetList[Handle] = this;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.Style = WS_CHILD;
				return cp;
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			sheetList.Remove(Handle);
			base.OnHandleDestroyed(e);
		}

		public static PropertySheet2 GetSheet(int hWnd)
		{
			PropertySheet2 sheet = null;
			sheetList.TryGetValue((IntPtr)hWnd, out sheet);
			return sheet;
		}

		public void CheckData()
		{
		}

		public void UpdateData()
		{
			CheckData();
		}

		public void ShowHelp()
		{
		}
	}
}
