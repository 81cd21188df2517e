using System.Windows.Controls;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Text box the dialogs use for names and paths; callers set only the TextBox members.
    /// </summary>
    public class WatermarkedTextBox : TextBox
    {
    }
}
