using System.Windows.Controls;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    /// <summary>
    /// A tab listing channels, laid out in the given orientation.
    /// </summary>
    public interface IChannelTab
    {
        Orientation Orientation { get; set; }

        bool AllowArrangePlots { get; set; }
    }
}
