/*
 * Lets the user choose how a document is saved: replace the original, add a new version, or create
 * a new document. The caller decides which of the first two choices are enabled and passes the
 * previous choice, which is preselected when its button is enabled; SaveAsOption is updated from
 * the radio buttons' CheckedChanged events.
 */
using System.Windows.Forms;

namespace tordeVan
{
    // Save As 
    public partial class SaveAsOptionsDlg : Form
    {
        public SAVEASOPTION SaveAsOption { get; set; }

        public SaveAsOptionsDlg(string docInfo, bool bReplaceOriginalEnabled, bool bNewVersionEnabled, SAVEASOPTION sao)
        {
            InitializeComponent();
            labelDoc.Text = docInfo;
            rbtnNewVersion.Enabled = bNewVersionEnabled;
            rbtnReplace.Enabled = bReplaceOriginalEnabled;
            // Default before the previous choice is applied: new version when allowed, otherwise
            // new document, which this dialog never disables.
            if (bNewVersionEnabled)
            {
                rbtnNewVersion.Checked = true;
            }
            else
            {
                rbtnNewDoc.Checked = true;
            }
            // Update the radio buttons with the most previously choice by the user if feasible
            switch (sao)
            {
                // Example: with new version disabled and sao set to SA_REPLACEORIGINAL, replace is
                // checked if enabled; otherwise new document stays checked.
                case SAVEASOPTION.SA_NEWVERSION:
                    if (rbtnNewVersion.Enabled) rbtnNewVersion.Checked = true;
                    break;
                case SAVEASOPTION.SA_NEWDOCUMENT:
                    if (rbtnNewDoc.Enabled) rbtnNewDoc.Checked = true;
                    break;
                case SAVEASOPTION.SA_REPLACEORIGINAL:
                    if (rbtnReplace.Enabled) rbtnReplace.Checked = true;
                    break;
            }
        }

        private void rbtnReplace_CheckedChanged(object sender, System.EventArgs e)
        {
            SetSaveAsOption();
        }

        private void rbtnNewVersion_CheckedChanged(object sender, System.EventArgs e)
        {
            SetSaveAsOption();
        }

        private void rbtnNewDoc_CheckedChanged(object sender, System.EventArgs e)
        {
            SetSaveAsOption();
        }

        /// <summary>
        /// Reads all three buttons, so the result is the same whichever button's event fires last;
        /// with neither replace nor new version checked it falls to new document.
        /// </summary>
        private void SetSaveAsOption()
        {
            if (rbtnReplace.Checked)
            {
                SaveAsOption = SAVEASOPTION.SA_REPLACEORIGINAL;
            }
            else if (rbtnNewVersion.Checked)
            {
                SaveAsOption = SAVEASOPTION.SA_NEWVERSION;
            }
            else
            {
                SaveAsOption = SAVEASOPTION.SA_NEWDOCUMENT;
            }
        }
    }
}
