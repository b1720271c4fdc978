// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (the Windows API Code Pack is not served):
// the members that CustomizationKit calls, shown through the Windows Forms dialogs.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            Extensions = extensionList.Split(',', ';').Select(x => x.Trim().TrimStart('*', '.')).ToArray();
        }

        public string DisplayName { get; }
        public string[] Extensions { get; }

        /// <summary>The filter in the Windows Forms form, e.g. "Executable Files|*.exe".</summary>
        public override string ToString()
        {
            return DisplayName + "|" + string.Join(";", Extensions.Select(x => "*." + x));
        }
    }

    public class CommonOpenFileDialog
    {
        public string InitialDirectory { get; set; }
        public string Title { get; set; }
        public bool IsFolderPicker { get; set; }
        public string FileName { get; private set; } = "";
        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        public CommonFileDialogResult ShowDialog()
        {
            DialogResult result;
            if (IsFolderPicker)
            {
                // Folders are picked in the Windows Forms folder browser, with the title shown as
                // its description text above the tree; the Code Pack instead shows the Windows
                // common item dialog in folder mode.
                using (var dialog = new FolderBrowserDialog { Description = Title, SelectedPath = InitialDirectory ?? "" })
                {
                    result = dialog.ShowDialog();
                    FileName = dialog.SelectedPath;
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog { Title = Title, InitialDirectory = InitialDirectory ?? "", CheckFileExists = true })
                {
                    dialog.Filter = string.Join("|", Filters.Select(x => x.ToString()));
                    result = dialog.ShowDialog();
                    FileName = dialog.FileName;
                }
            }
            return result == DialogResult.OK ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }
    }
}
