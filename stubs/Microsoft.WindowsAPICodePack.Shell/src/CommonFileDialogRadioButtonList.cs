// Stand-in for the Windows API Code Pack shell dialogs (Microsoft.WindowsAPICodePack.Shell, not served): the radio
// button list a common file dialog can host. Only the members the project calls; the stand-in's Windows Forms dialogs
// do not show it, so SelectedIndex stays as the caller set it.
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    /// <summary>A list of radio buttons, one of which is selected.</summary>
    public class CommonFileDialogRadioButtonList : CommonFileDialogControl
    {
        public Collection<CommonFileDialogRadioButtonListItem> Items { get; } = new Collection<CommonFileDialogRadioButtonListItem>();

        public int SelectedIndex { get; set; } = -1;
    }

    /// <summary>One radio button of a <see cref="CommonFileDialogRadioButtonList"/>.</summary>
    public class CommonFileDialogRadioButtonListItem
    {
        public CommonFileDialogRadioButtonListItem(string text)
        {
            Text = text;
        }

        internal string Text { get; private set; }
    }
}
