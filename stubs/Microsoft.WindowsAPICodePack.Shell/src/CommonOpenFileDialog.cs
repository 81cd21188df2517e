// Stand-in for the Windows API Code Pack shell dialogs (Microsoft.WindowsAPICodePack.Shell, not served): the
// open dialog is shown with the Windows Forms folder/file dialogs. Only the members the project calls.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>Result of a common file dialog.</summary>
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    /// <summary>The open-file dialog; picks a folder when <see cref="IsFolderPicker"/> is set.</summary>
    public class CommonOpenFileDialog : CommonFileDialog
    {
        public string InitialDirectory { get; set; }

        public bool IsFolderPicker { get; set; }

        /// <summary>The chosen folder or file.</summary>
        public string FileName { get; private set; }

        public bool Multiselect { get; set; }

        /// <summary>The chosen files.</summary>
        public IEnumerable<string> FileNames { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory ?? "" })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    FileName = dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }

            using (var dialog = new OpenFileDialog
            {
                InitialDirectory = InitialDirectory ?? "",
                Title = Title ?? "",
                Multiselect = Multiselect,
                Filter = string.Join("|", Filters.Select(filter => filter.DisplayName + "|" + filter.ExtensionList))
            })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.FileName;
                FileNames = dialog.FileNames;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
