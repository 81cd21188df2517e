// Stand-in for the Windows API Code Pack shell dialogs (Microsoft.WindowsAPICodePack.Shell, not served): what the
// open dialog shares with the other common dialogs, its file filters and its extra controls. Only the members the
// project calls.
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>What the common file dialogs share.</summary>
    public abstract class CommonFileDialog
    {
        /// <summary>The stand-in shows its dialogs with Windows Forms, which it has wherever it runs.</summary>
        public static bool IsPlatformSupported
        {
            get { return true; }
        }

        public string Title { get; set; }

        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        /// <summary>Extra controls. The Windows Forms dialogs cannot show them, so they keep the state the caller set.</summary>
        public Collection<CommonFileDialogControl> Controls { get; } = new Collection<CommonFileDialogControl>();
    }

    /// <summary>A file type choice: a display name and its extensions ("*.par;*.txt").</summary>
    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string rawDisplayName, string extensionList)
        {
            DisplayName = rawDisplayName;
            ExtensionList = extensionList;
        }

        internal string DisplayName { get; private set; }

        internal string ExtensionList { get; private set; }
    }

    /// <summary>A control added to a common file dialog.</summary>
    public abstract class CommonFileDialogControl
    {
    }
}
