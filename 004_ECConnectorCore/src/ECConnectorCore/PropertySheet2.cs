/*
 * Provides a WinForms property page that a native host embeds as a child window, letting the user
 * pick a plugin, view its name and base URL, and enter credentials saved through ECRegistry. Each
 * instance registers itself in a static map keyed by its window handle when constructed and
 * removes itself when the handle is destroyed, so static GetSheet calls that receive only an HWND
 * can find the managed form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ECConnectorCore
{
	/// <summary>
	/// Summary description for PropertySheet2.
	/// </summary>
	public class PropertySheet2 : System.Windows.Forms.Form
	{
        // ---------------------- private local data ----------------------
        protected static Dictionary<IntPtr, PropertySheet2> sheetList = new Dictionary<IntPtr, PropertySheet2>();
        private Connector m_conn;
		/// <summary>
		/// Filled from OTRegistryReader when the page loads and used as the combo box's data
		/// source.
		/// </summary>
		private List<OTPluginInfo> OTPluginInfoCollection;
		private System.ComponentModel.IContainer components;

		[Flags]
		public enum WS_STYLE : int
		{
			WS_CHILD = 0x40000000
		};


		private System.Windows.Forms.TextBox DisplayName;
		private System.Windows.Forms.TextBox URL;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox Plugins;
		private System.Windows.Forms.Button buttonEnterCreds;

        // ---------------------- exposed functions ----------------------
        public void CheckData()
		{
			// called when OK button pressed
		}

		public void UpdateData()
		{
			// called when Apply button pressed
			// by default, handle Apply exactly like OK
			CheckData();
		}

		public void ShowHelp()
		{
			// called when invoking context sensitive help
		}

		public PropertySheet2(Connector conn)
		{
			InitializeComponent();
			// Reading Handle inside StoreSheet forces the window to be created, so the handle
			// exists and is registered before the constructor returns.
			StoreSheet();
			m_conn = conn;
			var reg = conn.registrySettings;
		}

        /// <summary>
        /// In most cases, the services offered by CreateParams provide all the necessary mechanisms 
        /// for controlling common window behaviors. However, in some cases, it is still necessary to
        /// handle the underlying Win32 message.
        /// 
        /// The PropertySheet is a child window 
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Replaces the whole style rather than adding to it, so the form gets only
                // WS_CHILD and no caption or border styles of its own.
                cp.Style = (int)WS_STYLE.WS_CHILD;
                return cp;
            }
            
        }

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Removes the map entry so GetSheet no longer finds this form once its window is gone.
			ClearSheet();
			base.OnHandleDestroyed(e);
		}

		protected void StoreSheet()
		{
			// The check keeps a repeated call from throwing on a duplicate key.
			if (!sheetList.ContainsKey(this.Handle))
			{
				sheetList.Add(this.Handle, this);
			}
		}

        protected void ClearSheet()
        {
            if (sheetList.ContainsKey(this.Handle))
            {
                sheetList.Remove(this.Handle);
            }
        }

		public static PropertySheet2 GetSheet(IntPtr hwnd)
		{
			PropertySheet2 sheet = null;
			// Returns null when no sheet is registered for the handle.
			sheetList.TryGetValue(hwnd, out sheet);
			return sheet;
		} 

        public static PropertySheet2 GetSheet(int hWnd)
        {
            // Widens the int handle passed over COM into an IntPtr for lookup.
            return GetSheet((IntPtr)hWnd);
        }


		public void PropertySheet2_Load2(object sender, EventArgs e)
		{
			OTRegistryReader reader = new OTRegistryReader();
			OTPluginInfoCollection = reader.ReadPlugins();
			Plugins.DataSource = OTPluginInfoCollection;
			// Items show their UniqID; SelectedValue yields the OTPluginInfo object itself, since
			// no ValueMember is set.
			Plugins.DisplayMember = "UniqID";
		}

		private void Plugins_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OTPluginInfo pluginInfo = Plugins.SelectedValue as OTPluginInfo;
			if (pluginInfo != null)
			{
				// Mirrors the selected plugin into the read-only fields; nothing changes when no
				// plugin is selected.
				DisplayName.Text = pluginInfo.DisplayName;
				URL.Text = pluginInfo.BaseHRef;
			}
		}

		private void buttonEnterCreds_Click(object sender, System.EventArgs e)
		{
			OTPluginInfo pluginInfo = Plugins.SelectedValue as OTPluginInfo;
			if (pluginInfo == null)
				return;

			PluginCredsDlg credDlg = new PluginCredsDlg();
            credDlg.Owner = this;
			// Stored credentials are keyed by the plugin's UniqID, the same key used when saving
			// below.
			ECRegistry reg = new ECRegistry();
			PluginCred cred = reg.GetPluginCred(pluginInfo.UniqID);
			if (cred != null)
			{
				credDlg.RestUrl = cred.RESTUrl;
				credDlg.User = cred.User;
				credDlg.Assword = cred.Assword;
				credDlg.OtdsUrl = cred.OtdsUrl;
			}
			// take over base url from registry if no url was found above
			if (String.IsNullOrEmpty(credDlg.RestUrl))
			{
				if (null != pluginInfo.BaseHRef)
				{
					// just take down until '?' that resolves to a base url to Api/v1/ecm
					int i = pluginInfo.BaseHRef.IndexOf('?');
					// For example, a BaseHRef of "base?x=1" gives "base"; one with no '?' is used
					// whole.
					credDlg.RestUrl = (i > -1) ? pluginInfo.BaseHRef.Substring(0, i) : pluginInfo.BaseHRef;
				}
			}

			// load dlg
			credDlg.StartPosition = FormStartPosition.CenterParent;
            // Only OK writes back; cancelling leaves the stored credentials as they were.
            if (credDlg.ShowDialog() == DialogResult.OK)
            {
                cred = new PluginCred
                {
                    RESTUrl = credDlg.RestUrl,
                    User = credDlg.User,
                    Assword = credDlg.Assword,
                    OtdsUrl = credDlg.OtdsUrl
                };
                reg.SetPluginCred(pluginInfo.UniqID, cred);
            }
		}


        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertySheet2));
			this.label1 = new System.Windows.Forms.Label();
			this.URL = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.DisplayName = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.Plugins = new System.Windows.Forms.ComboBox();
			this.buttonEnterCreds = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// URL
			// 
			resources.ApplyResources(this.URL, "URL");
			this.URL.Name = "URL";
			this.URL.ReadOnly = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// DisplayName
			// 
			resources.ApplyResources(this.DisplayName, "DisplayName");
			this.DisplayName.Name = "DisplayName";
			this.DisplayName.ReadOnly = true;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// Plugins
			// 
			resources.ApplyResources(this.Plugins, "Plugins");
			this.Plugins.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Plugins.FormattingEnabled = true;
			this.Plugins.Name = "Plugins";
			this.Plugins.SelectedIndexChanged += new System.EventHandler(this.Plugins_SelectedIndexChanged);
			// 
			// buttonEnterCreds
			// 
			resources.ApplyResources(this.buttonEnterCreds, "buttonEnterCreds");
			this.buttonEnterCreds.Name = "buttonEnterCreds";
			this.buttonEnterCreds.UseVisualStyleBackColor = true;
			this.buttonEnterCreds.Click += new System.EventHandler(this.buttonEnterCreds_Click);
			// 
			// PropertySheet2
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonEnterCreds);
			this.Controls.Add(this.Plugins);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.URL);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.DisplayName);
			this.Name = "PropertySheet2";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
