using System.Windows.Media;

namespace FenveZa.Setup.Resources.Common
{
    /// <summary>
    /// Brushes the drive setup tools share: one for a condition being monitored as active, one for an inactive one.
    /// </summary>
    public static class DefaultToolResources
    {
        public static Brush ToolMonitoringBrush { get; } = Brushes.LimeGreen;

        public static Brush ToolInactiveBrush { get; } = Brushes.LightGray;
    }
}
