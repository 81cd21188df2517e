using System.Windows.Controls;

namespace FenveZa.Setup.Controls
{
    /// <summary>
    /// A section of a setup page: a header above the section's content.
    /// </summary>
    public class CTSection : HeaderedContentControl
    {
    }
}
