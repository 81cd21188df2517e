using System.Runtime.CompilerServices;

namespace SetupControls.Tests
{
    // Mono has no WPF: the drive setup tool manager finds its factories by scanning 069's types, whose views and
    // sections name these WPF types; the stand-ins are installed as the test assembly loads (Mono remembers a failed load).
    internal static class WpfStandIn
    {
        [ModuleInitializer]
        internal static void Register() => ConnectExtensions.Tests.Wpf.StandIn("PresentationCore:System.Windows.Media.Brush",
            "PresentationFramework:enum System.Windows.Controls.Dock", "PresentationFramework:System.Windows.Controls.ContentControl",
            "PresentationFramework:System.Windows.Controls.ContentPresenter", "PresentationFramework:System.Windows.Controls.UserControl",
            "PresentationFramework:System.Windows.Data.IValueConverter", "PresentationFramework:System.Windows.Controls.ItemsControl",
            "PresentationFramework:System.Windows.Window", "PresentationFramework:System.Windows.Controls.StackPanel",
            "PresentationFramework:System.Windows.Controls.DockPanel", "PresentationFramework:System.Windows.Controls.TabItem",
            "PresentationFramework:enum System.Windows.Controls.Orientation", "PresentationCore:System.Windows.Media.ImageSource",
            "PresentationFramework:System.Windows.Controls.Image", "PresentationFramework:System.Windows.Controls.ScrollViewer",
            "PresentationFramework:System.Windows.Controls.RowDefinition", "PresentationFramework:System.Windows.Controls.ColumnDefinition",
            "PresentationFramework:System.Windows.Controls.TabControl", "PresentationCore:struct System.Windows.Media.Color");
    }
}
