using System.Windows.Controls;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// The tooltip of a view button; the homepages set its Tag to the button it belongs to when the button loads.
    /// </summary>
    public class ViewToolTip : ToolTip
    {
    }
}
