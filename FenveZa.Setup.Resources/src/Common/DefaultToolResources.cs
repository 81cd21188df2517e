using System.Windows;
using System.Windows.Media;

namespace FenveZa.Setup.Resources.Common
{
    /// <summary>
    /// Brushes the drive setup tools share: one for a condition being monitored as active, one for an inactive one.
    /// The Connect start-up merges the dictionary into the application's resources; its XAML is in no part, so it
    /// holds only the warning brush that 069's run conditions look up by key (colour chosen).
    /// </summary>
    public class DefaultToolResources : ResourceDictionary
    {
        public DefaultToolResources()
        {
            Add("ToolWarningBrush", Brushes.Orange);
        }

        public static Brush ToolMonitoringBrush { get; } = Brushes.LimeGreen;

        public static Brush ToolInactiveBrush { get; } = Brushes.LightGray;
    }
}
