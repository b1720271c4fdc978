/*
 * Shows progress for work run elsewhere: the owner writes the status text and bar value through
 * write-only properties and listens to Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CustomizationKit.Properties;
using CustomizationKit.Code;

namespace CustomizationKit
{
    public partial class WindowProgress : Window
    {
        public string ProgressText
        {
            set { this.progressInfo.Text = value; }
        }

        public int ProgressValue
        {
            set { this.progressResult.Value = value; }
        }

        /// <summary>
        /// Starts with an empty delegate, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event EventHandler Cancel = delegate { };

        public WindowProgress()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Cancel(sender, e);
        }
    }
}
