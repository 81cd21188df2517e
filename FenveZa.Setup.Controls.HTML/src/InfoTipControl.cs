using System.Windows.Controls;

namespace FenveZa.Setup.Controls.HTML
{
    /// <summary>
    /// The small info-tip marker placed beside a setting; its tip content is whatever the page puts in it.
    /// </summary>
    public class InfoTipControl : ContentControl
    {
    }
}
