/*
 * Info window listing install and uninstall strings for 32-bit and 64-bit packages in a tab
 * control, each string with a copy button, and appending DestFolder to the success message. The
 * five properties must be set before the window loads, because the Loaded handler reads them once
 * through Init. A tab whose two strings are both empty is removed.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using obraVan;

namespace CustomizationKit
{
    public partial class WindowIntuneSetupInfo : Window
    {
        /// <summary>
        /// The string.Empty defaults matter: Init decides tab removal by comparing with
        /// string.Empty, so a null value would keep the tab.
        /// </summary>
        public string DestFolder { get; set; } = string.Empty;

        public string Package32InstallString { get; set; } = string.Empty;

        public string Package32UninstallString { get; set; } = string.Empty;

        public string Package64InstallString { get; set; } = string.Empty;

        public string Package64UninstallString { get; set; } = string.Empty;

        public WindowIntuneSetupInfo()
        {
            this.InitializeComponent();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // No Result is recorded; the window only closes.
            base.Close();
        }

        private void Init()
        {
            // The message text is extended each time Init runs, so it should run once per window.
            this.labelSuccessMessage.Text = this.labelSuccessMessage.Text + " " + this.DestFolder;
            bool no32Strings = this.Package32InstallString == string.Empty && this.Package32UninstallString == string.Empty;
            if (no32Strings)
            {
                // Index 1 is treated as the 32-bit tab and index 0 as the 64-bit tab. Removing
                // index 1 first keeps index 0 on the 64-bit tab; with both pairs empty,
                // RemoveAt(1) then RemoveAt(0) removes both tabs.
                this.tabControl.Items.RemoveAt(1);
            }

            bool no64Strings = this.Package64InstallString == string.Empty && this.Package64UninstallString == string.Empty;
            if (no64Strings)
            {
                this.tabControl.Items.RemoveAt(0);
            }

            // The text boxes are filled even for removed tabs, whose content is then not shown.
            this.textBoxInstallString64.Text = this.Package64InstallString;
            this.textBoxUninstallString64.Text = this.Package64UninstallString;
            this.textBoxInstallString32.Text = this.Package32InstallString;
            this.textBoxUninstallString32.Text = this.Package32UninstallString;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Init();
        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            TextBox textBox = null;
            // One handler serves four buttons, and the sender's identity selects the text box; any
            // other sender copies nothing.
            if (sender == this.buttonCopyInstallString32)
            {
                textBox = this.textBoxInstallString32;
            }
            else if (sender == this.buttonCopyUninstallString32)
            {
                textBox = this.textBoxUninstallString32;
            }
            else if (sender == this.buttonCopyInstallString64)
            {
                textBox = this.textBoxInstallString64;
            }
            else if (sender == this.buttonCopyUninstallString64)
            {
                textBox = this.textBoxUninstallString64;
            }

            if (textBox != null)
            {
                // Copies the box's current text to the system clipboard.
                Clipboard.SetText(textBox.Text);
            }
        }
    }
}
