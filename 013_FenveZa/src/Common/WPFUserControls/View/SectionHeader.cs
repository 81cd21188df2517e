using System.Windows.Controls;

namespace FenveZa.Common.WPFUserControls.View
{
    /// <summary>
    /// Heading placed above a section of a page (the firmware transfer start page names one in its XAML).
    /// </summary>
    public class SectionHeader : ContentControl
    {
    }
}
