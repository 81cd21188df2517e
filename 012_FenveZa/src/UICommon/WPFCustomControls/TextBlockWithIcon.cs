using System.Windows.Controls;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Text block used for notes on the firmware pages; callers set only the TextBlock members.
    /// </summary>
    public class TextBlockWithIcon : TextBlock
    {
    }
}
