/*
 * Settings panel that exposes a set of feature switches as bool properties, each reading and
 * writing one checkbox declared in the companion XAML, plus a few string settings. The surrounding
 * program reads or assigns these properties, so the checkboxes themselves act as the only storage
 * for the bool settings. Reader-mode checkboxes enforce a few dependencies between switches and
 * raise bubbling routed events so parent elements can react. Two buttons open modal dialogs that
 * edit string settings held in plain auto-properties. Two other buttons open a typed folder path
 * in Explorer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CustomizationKit.Code;

namespace myUserControl
{
	/// <summary>
	/// Interaction logic for UserControlPdfProSettings.xaml
	/// </summary>
	public partial class UserControlPdfProSettings : UserControl
	{
		/// <summary>
		/// Builds the XAML tree first, so every ctrl_ field the properties use is non-null from
		/// then on.
		/// </summary>
		public UserControlPdfProSettings()
		{
			InitializeComponent();
			// Called once per instance, after the XAML content has been loaded.
			CustomizationKit.Code.UILanguage.SetUILanguage();
		}


		/// <summary>
		/// Bubbling routed event raised from both reader-mode handlers below, so an ancestor
		/// element can subscribe once and hear every toggle.
		/// </summary>
		public static readonly RoutedEvent ReaderModeChangedEvent = EventManager.RegisterRoutedEvent("ReaderModeChangedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlRecentFileItem));

		/// <summary>
		/// CLR wrapper that routes subscriptions through the element's routed-event store instead
		/// of a delegate field.
		/// </summary>
		public event RoutedEventHandler ReaderModeChanged
		{
			add { AddHandler(ReaderModeChangedEvent, value); }
			remove { RemoveHandler(ReaderModeChangedEvent, value); }
		}

		/// <summary>
		/// Second bubbling event, raised whenever the limited-reader-mode checkbox changes in
		/// either direction.
		/// </summary>
		public static readonly RoutedEvent LimitedReaderModeChangedEvent = EventManager.RegisterRoutedEvent("LimitedReaderModeChangedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlRecentFileItem));

		public event RoutedEventHandler LimitedReaderModeChanged
		{
			add { AddHandler(LimitedReaderModeChangedEvent, value); }
			remove { RemoveHandler(LimitedReaderModeChangedEvent, value); }
		}

		#region properties
		/// <summary>
		/// Checkbox state is a nullable bool, and comparing with true maps both false and the
		/// indeterminate null state to false; every bool property below reads its checkbox the same
		/// way.
		/// </summary>
		public bool behaviour_readermode
		{
			get { if (ctrl_behaviour_readermode.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_readermode.IsChecked = value; }
		}

		public bool behaviour_limitedreadermode
		{
			get { if (ctrl_behaviour_limitedreadermode.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_limitedreadermode.IsChecked = value; }
		}

		/// <summary>
		/// Inverted mapping: the checkbox means "advanced mode on", so the property is true when
		/// the box is unchecked or indeterminate. Example: assigning true leaves the box unchecked,
		/// and reading then gives true again.
		/// </summary>
		public bool behaviour_disableadvancedmode
		{
			get { if (ctrl_behaviour_advancedmode.IsChecked == true) return false; else return true; }
			set { ctrl_behaviour_advancedmode.IsChecked = !value; }
		}

		public bool behaviour_autostore
		{
			get { if (ctrl_behaviour_autostore.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_autostore.IsChecked = value; }
		}

		public bool behaviour_indexing
		{
			get { if (ctrl_behaviour_indexing.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_indexing.IsChecked = value; }
		}

		public bool behaviour_split
		{
			get { if (ctrl_behaviour_split.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_split.IsChecked = value; }
		}

		public bool behaviour_selfsigneddigitid
		{
			get { if (ctrl_behaviour_selfsigneddigitid.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_selfsigneddigitid.IsChecked = value; }
		}

		public bool behaviour_digitalsign
		{
			get { if (ctrl_behaviour_digitalsign.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_digitalsign.IsChecked = value; }
		}

		public bool behaviour_signing_timestampting
		{
			get { if (ctrl_behaviour_signing_timestampting.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_signing_timestampting.IsChecked = value; }
		}
		public bool behaviour_dynamic
		{
			get { if (ctrl_behaviour_dynamic.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_dynamic.IsChecked = value; }
		}

		public bool behaviour_docusign
		{
			get { if (ctrl_behaviour_docusign.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_docusign.IsChecked = value; }
		}

		public bool behaviour_docusign_trustRC
		{
			get { if (ctrl_behaviour_docusign_trustRC.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_docusign_trustRC.IsChecked = value; }
		}

		public bool behaviour_signdoc
		{
			get { if (ctrl_behaviour_signdoc.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_signdoc.IsChecked = value; }
		}

		public bool behaviour_optimize
		{
			get { if (ctrl_behaviour_optimize.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_optimize.IsChecked = value; }
		}

		public bool behaviour_signandmark
		{
			get { if (ctrl_behaviour_signandmark.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_signandmark.IsChecked = value; }
		}

		public bool behaviour_tagging
		{
			get { if (ctrl_behaviour_tagging.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_tagging.IsChecked = value; }
		}
		public bool behaviour_readaloud
		{
			get { if (ctrl_behaviour_readaloud.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_readaloud.IsChecked = value; }
		}

		public bool behaviour_readingorder
		{
			get { if (ctrl_behaviour_readingorder.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_readingorder.IsChecked = value; }
		}
		public bool behaviour_clipart
		{
			get { if (ctrl_behaviour_clipart.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_clipart.IsChecked = value; }
		}

		public bool behaviour_doccompare
		{
			get { if (ctrl_behaviour_doccompare.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_doccompare.IsChecked = value; }
		}

		public bool behaviour_documentcollaboration
		{
			get { if (ctrl_behaviour_documentcollaboration.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_documentcollaboration.IsChecked = value; }
		}

		/// <summary>
		/// Copies the main checkbox's state to the sub checkbox; a null (indeterminate) main state
		/// becomes false on the sub. Nothing happens when either argument is null.
		/// </summary>
		private void SetSubConnectorState(CheckBox main, CheckBox sub)
		{
			if (main != null && sub != null)
			{
				if (main.IsChecked == true)
				{
					sub.IsChecked = true;
				}
				else
				{
					sub.IsChecked = false;
				}
			}
		}

		/// <summary>
		/// Keeps the online option equal to the collaboration option, so each click on the main box
		/// overwrites any separate choice made on the online box.
		/// </summary>
		private void ctrl_behaviour_documentcollaboration_Click(object sender, RoutedEventArgs e)
		{
			SetSubConnectorState(ctrl_behaviour_documentcollaboration, ctrl_behaviour_documentcollaborationonline);
		}

		/// <summary>
		/// Its checkbox is otherwise set independently, but any click on the collaboration box
		/// overwrites it.
		/// </summary>
		public bool behaviour_documentcollaborationonline
		{
			get { if (ctrl_behaviour_documentcollaborationonline.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_documentcollaborationonline.IsChecked = value; }
		}

		public bool behaviour_security
		{
			get { if (ctrl_behaviour_security.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_security.IsChecked = value; }
		}

		public bool behaviour_filestorage
		{
			get { if (ctrl_behaviour_filestorage.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_filestorage.IsChecked = value; }
		}


		public bool behaviour_fax
		{
			get { if (ctrl_behaviour_fax.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_fax.IsChecked = value; }
		}

		public bool behaviour_redact
		{
			get { if (ctrl_behaviour_redact.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_redact.IsChecked = value; }
		}

		public bool behaviour_rms
		{
			get { if (ctrl_behaviour_rms.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_rms.IsChecked = value; }
		}

		public bool behaviour_casemap
		{
			get { if (ctrl_behaviour_casemap.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_casemap.IsChecked = value; }
		}

		public bool behaviour_bates
		{
			get { if (ctrl_behaviour_bates.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_bates.IsChecked = value; }
		}

		public bool behaviour_scanInbox
		{
			get { if (ctrl_behaviour_scanInbox.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_scanInbox.IsChecked = value; }
		}

		public bool behaviour_autosave
		{
			get { if (ctrl_behaviour_autosave.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_autosave.IsChecked = value; }
		}

		public bool behaviour_scanner
		{
			get { if (ctrl_behaviour_scanner.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_scanner.IsChecked = value; }
		}

		public bool behaviour_watchFolder
		{
			get { if (ctrl_behaviour_watchFolder.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_watchFolder.IsChecked = value; }
		}

		public bool behaviour_exportimportmigratecomments
		{
			get { if (ctrl_behaviour_exportimportmigratecomments.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_exportimportmigratecomments.IsChecked = value; }
		}

		public bool behaviour_favorites
		{
			get { if (ctrl_behaviour_favorites.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_favorites.IsChecked = value; }
		}

		public bool behaviour_flatten
		{
			get { if (ctrl_behaviour_flatten.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_flatten.IsChecked = value; }
		}

		public bool behaviour_formtools
		{
			get { if (ctrl_behaviour_formtools.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_formtools.IsChecked = value; }
		}

		public bool behaviour_imposition
		{
			get { if (ctrl_behaviour_imposition.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_imposition.IsChecked = value; }
		}

		public bool behaviour_removedocumentelements
		{
			get { if (ctrl_behaviour_removedocumentelements.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_removedocumentelements.IsChecked = value; }
		}

		public bool behaviour_measurementtools
		{
			get { if (ctrl_behaviour_measurementtools.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_measurementtools.IsChecked = value; }
		}

		public bool behaviour_spellcheck
		{
			get { if (ctrl_behaviour_spellcheck.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_spellcheck.IsChecked = value; }
		}

		public bool behaviour_watermarks
		{
			get { if (ctrl_behaviour_watermarks.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_watermarks.IsChecked = value; }
		}

		public bool behaviour_batchprocessing
		{
			get { if (ctrl_behaviour_batchprocessing.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_batchprocessing.IsChecked = value; }
		}

		public bool behaviour_stationery
		{
			get { if (ctrl_behaviour_stationery.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_stationery.IsChecked = value; }
		}

		public bool behaviour_legacyimageedit
		{
			get { if (ctrl_behaviour_legacyimageedit.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_legacyimageedit.IsChecked = value; }
		}

		/// <summary>
		/// These string settings are not bound to any control; they change only through assignment
		/// from outside or through the edit dialogs below.
		/// </summary>
		public string behaviour_scanInbox_HomeDirectory_Server
		{
			get;
			set;
		}
		public string behaviour_scanInbox_HomeDirectoryFolder
		{
			get;
			set;
		}
		public string behaviour_scanInbox_ManualFolder
		{
			get;
			set;
		}


		/// <summary>
		/// Updated only when the sign dialog below closes with OK.
		/// </summary>
		public string behaviour_signDoc_Server
		{
			get;
			set;
		}

		public bool behaviour_commentssummary
		{
			get { if (ctrl_behaviour_commentssummary.IsChecked == true) return true; else return false; }
			set { ctrl_behaviour_commentssummary.IsChecked = value; }
		}

		/// <summary>
		/// The path counts only while its enabling checkbox is checked; otherwise the getter
		/// returns an empty string even if text is still typed in the box.
		/// </summary>
		public string text_behaviour_stamplocation
		{
			get
			{
				if (ctrl_chk_behaviour_stamplocation.IsChecked != true)
				{
					return "";
				}
				else
				{
					return ctrl_text_behaviour_stamplocation.Text;
				}
			}
			// An empty string both unticks the checkbox and clears the text, so it round-trips to
			// an empty getter result; any other value ticks the box and stores the text as is.
			set
			{
				if (value == "")
				{
					ctrl_chk_behaviour_stamplocation.IsChecked = false;
					ctrl_text_behaviour_stamplocation.Text = "";
				}
				else
				{
					ctrl_chk_behaviour_stamplocation.IsChecked = true;
					ctrl_text_behaviour_stamplocation.Text = value;
				}
			}
		}

		/// <summary>
		/// Same checkbox-gated pattern as the stamp location: unticked or indeterminate gives an
		/// empty string regardless of the typed text.
		/// </summary>
		public string text_behaviour_watermarklocation
		{
			get
			{
				if (ctrl_chk_behaviour_watermarklocation.IsChecked != true)
				{
					return "";
				}
				else
				{
					return ctrl_text_behaviour_watermarklocation.Text;
				}
			}
			// An empty string disables and clears; any other value enables and stores it, so the
			// getter afterwards returns the same value.
			set
			{
				if (value == "")
				{
					ctrl_chk_behaviour_watermarklocation.IsChecked = false;
					ctrl_text_behaviour_watermarklocation.Text = "";
				}
				else
				{
					ctrl_chk_behaviour_watermarklocation.IsChecked = true;
					ctrl_text_behaviour_watermarklocation.Text = value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Passes the column index stored in the "GridCol_Content" resource to the shared hover
		/// effect, with true for entering. FindResource throws if the key is missing, and the cast
		/// requires the resource to be a boxed int.
		/// </summary>
		private void ctrl_visibility_MouseEnter(object sender, MouseEventArgs e)
		{
			AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)(FindResource("GridCol_Content")), true);
		}

		/// <summary>
		/// Same call with false, so leaving the cell undoes the effect applied on enter.
		/// </summary>
		private void ctrl_visibility_MouseLeave(object sender, MouseEventArgs e)
		{
			AdvanceControlManipulation.MouseMove_GridCellEffect(sender, e, (int)(FindResource("GridCol_Content")), false);
		}

		private void CustomControlCheckAll_ClickCheckAll(object sender, RoutedEventArgs e)
		{
			SetAllControl(true);
		}

		private void checkAllControl_ClickCheckUnAll(object sender, RoutedEventArgs e)
		{
			SetAllControl(false);
		}

		/// <summary>
		/// Sets only the companion "Enable" checkboxes, 24 of them, not the feature checkboxes the
		/// behaviour_ properties read. Features without a companion in this list, such as
		/// watchFolder or scanner, are left unchanged.
		/// </summary>
		void SetAllControl(bool value)
		{
			ctrl_behaviour_batesEnable.IsChecked = value;
			ctrl_behaviour_casemapEnable.IsChecked = value;
			ctrl_behaviour_dynamicEnable.IsChecked = value;

			ctrl_behaviour_docusignEnable.IsChecked = value;
			ctrl_behaviour_signdocEnable.IsChecked = value;
			ctrl_behaviour_docusign_trustRCEnable.IsChecked = value;
			ctrl_behaviour_documentcollaborationEnable.IsChecked = value;
			ctrl_behaviour_securityEnable.IsChecked = value;
			ctrl_behaviour_faxEnable.IsChecked = value;
			ctrl_behaviour_filestorageEnable.IsChecked = value;
			ctrl_behaviour_indexingEnable.IsChecked = value;
			ctrl_behaviour_optimizeEnable.IsChecked = value;
			ctrl_behaviour_doccompareEnable.IsChecked = value;
			ctrl_behaviour_redactEnable.IsChecked = value;
			ctrl_behaviour_signandmarkEnable.IsChecked = value;
			ctrl_behaviour_scanInboxEnable.IsChecked = value;
			ctrl_behaviour_digitalsignEnable.IsChecked = value;
			ctrl_behaviour_splitEnable.IsChecked = value;
			ctrl_behaviour_taggingEnable.IsChecked = value;
			ctrl_behaviour_readaloudEnable.IsChecked = value;
			ctrl_behaviour_readingorderEnable.IsChecked = value;
			ctrl_behaviour_clipartEnable.IsChecked = value;
			ctrl_behaviour_rmsEnable.IsChecked = value;
			ctrl_behaviour_autostoreEnable.IsChecked = value;
		}

		#region ReaderMode stuff

		/// <summary>
		/// Entering reader mode unticks stationery and the stamp-location switch, which also makes
		/// text_behaviour_stamplocation read as empty. The guard means a call made while the box is
		/// not checked only raises the event.
		/// </summary>
		private void ctrl_behaviour_readermode_Checked(object sender, RoutedEventArgs e)
		{
			if (ctrl_behaviour_readermode.IsChecked == true)
			{
				ctrl_behaviour_stationery.IsChecked = false;
				ctrl_chk_behaviour_stamplocation.IsChecked = false;
			}

			// Raised after the dependent boxes are changed, so handlers see the adjusted state.
			RaiseEvent(new RoutedEventArgs(UserControlPdfProSettings.ReaderModeChangedEvent));
		}

		/// <summary>
		/// Setting the limited box to false fires its Unchecked handlers if it was checked. With
		/// the handler below, that raises LimitedReaderModeChanged before this method raises
		/// ReaderModeChanged.
		/// </summary>
		private void ctrl_behaviour_readermode_Unchecked(object sender, RoutedEventArgs e)
		{
			ctrl_behaviour_limitedreadermode.IsChecked = false;

			RaiseEvent(new RoutedEventArgs(UserControlPdfProSettings.ReaderModeChangedEvent));
		}

		/// <summary>
		/// Only raises the event; nothing here requires reader mode to be on when limited mode is
		/// checked.
		/// </summary>
		private void ctrl_behaviour_limitedreadermode_Checked(object sender, RoutedEventArgs e)
		{
			RaiseEvent(new RoutedEventArgs(UserControlPdfProSettings.LimitedReaderModeChangedEvent));
		}

		private void ctrl_behaviour_limitedreadermode_Unchecked(object sender, RoutedEventArgs e)
		{
			RaiseEvent(new RoutedEventArgs(UserControlPdfProSettings.LimitedReaderModeChangedEvent));
		}
		#endregion

		/// <summary>
		/// Hands the current three scan-inbox strings to a modal dialog owned by this control's
		/// window. They are written back only when its Result is the WinForms OK value, so
		/// cancelling keeps the previous values.
		/// </summary>
		private void ButtonEditScanInbox_Click(object sender, RoutedEventArgs e)
		{
			CustomizationKit.WindowEditScanInbox window = new CustomizationKit.WindowEditScanInbox(behaviour_scanInbox_HomeDirectory_Server, behaviour_scanInbox_HomeDirectoryFolder, behaviour_scanInbox_ManualFolder);
			// The owner is the window hosting this control, which keeps the dialog above it and
			// centred relative to it.
			window.Owner = Window.GetWindow(this);
			window.ShowDialog();

			if (window.Result== System.Windows.Forms.DialogResult.OK)
			{
				behaviour_scanInbox_HomeDirectory_Server = window.HomeDirectoryServer;
				behaviour_scanInbox_HomeDirectoryFolder = window.HomeDirectoryFolder;
				behaviour_scanInbox_ManualFolder = window.ManualFolder;
			}
		}

		/// <summary>
		/// Same modal pattern with a single server string, replaced only on OK.
		/// </summary>
		private void ButtonEditSignDic_Click(object sender, RoutedEventArgs e)
		{
			CustomizationKit.WindowEditSignDoc window = new CustomizationKit.WindowEditSignDoc(behaviour_signDoc_Server);
			window.Owner = Window.GetWindow(this);
			window.ShowDialog();

			if (window.Result == System.Windows.Forms.DialogResult.OK)
			{
				behaviour_signDoc_Server = window.ServerLocation;
			}
		}

		/// <summary>
		/// Strips any double quotes from the typed path and wraps the rest in one pair, so a path
		/// with spaces reaches Explorer as one argument. Example: a typed value of "C:\My Stamps"
		/// becomes "C:\My Stamps". This uses the raw text even while the stamp-location checkbox is
		/// unticked.
		/// </summary>
		private void btn_stamploc_check_Click(object sender, RoutedEventArgs e)
		{
			System.Diagnostics.Process.Start("explorer.exe", "\"" + ctrl_text_behaviour_stamplocation.Text.Replace("\"", "") + "\"");
		}

		/// <summary>
		/// Same quoting as the stamp button, applied to the watermark path text.
		/// </summary>
		private void btn_watermarkloc_check_Click(object sender, RoutedEventArgs e)
		{
			System.Diagnostics.Process.Start("explorer.exe", "\"" + ctrl_text_behaviour_watermarklocation.Text.Replace("\"", "") + "\"");
		}
	}
}
