using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace SetupControls.Tests
{
    // Mono has no WPF: the drive setup tool manager finds its factories by scanning 069's types, whose views and
    // sections name these WPF types; the stand-ins are installed as the test assembly loads (Mono remembers a failed load).
    // They cover every WPF type that a field of a 069 type reaches, through field and base types (AutotuneTool's
    // AutoTuneControl among them): the scan also walks every assembly loaded before 069, and one of those types that
    // failed to load there stops 069's own scan at the type that holds it (as WPF loads on Windows, nothing fails there).
    internal static class WpfStandIn
    {
        [ModuleInitializer]
        internal static void Register()
        {
            ConnectExtensions.Tests.Wpf.StandIn("PresentationCore:System.Windows.Media.Brush",
            "PresentationFramework:enum System.Windows.Controls.Dock",
            "PresentationFramework:System.Windows.Controls.ContentPresenter",
            "PresentationFramework:System.Windows.Data.IValueConverter", "PresentationFramework:System.Windows.Controls.ItemsControl",
            "PresentationFramework:System.Windows.Window", "PresentationFramework:System.Windows.Controls.StackPanel",
            "PresentationFramework:System.Windows.Controls.DockPanel", "PresentationFramework:System.Windows.Controls.TabItem",
            "PresentationFramework:enum System.Windows.Controls.Orientation", "PresentationCore:System.Windows.Media.ImageSource",
            "PresentationFramework:System.Windows.Controls.Image", "PresentationFramework:System.Windows.Controls.ScrollViewer",
            "PresentationFramework:System.Windows.Controls.RowDefinition", "PresentationFramework:System.Windows.Controls.ColumnDefinition",
            "PresentationFramework:System.Windows.Controls.TabControl", "PresentationCore:struct System.Windows.Media.Color",
            "PresentationFramework:System.Windows.Controls.RadioButton", "PresentationFramework:System.Windows.Controls.Primitives.ToggleButton",
            "PresentationFramework:System.Windows.Controls.Button", "PresentationFramework:System.Windows.Controls.TextBox",
            "PresentationFramework:System.Windows.Controls.Slider", "PresentationFramework:System.Windows.Controls.HeaderedContentControl",
            "PresentationFramework:System.Windows.Controls.Grid", "PresentationFramework:System.Windows.Controls.ListBoxItem",
            "PresentationFramework:System.Windows.Controls.Label", "PresentationFramework:System.Windows.Controls.ComboBox",
            "PresentationFramework:System.Windows.FrameworkElement", "PresentationFramework:System.Windows.Controls.CheckBox",
            "PresentationFramework:System.Windows.Controls.TextBlock", "PresentationFramework:System.Windows.Controls.DataGrid",
            // The shell's commands, which the dashboards list, are routed commands the command manager binds.
            "PresentationCore:System.Windows.Input.RoutedCommand", "PresentationCore:System.Windows.Input.CommandBindingCollection",
            "PresentationCore:System.Windows.Input.CommandBinding", "PresentationCore:System.Windows.Input.CanExecuteRoutedEventArgs",
            "PresentationCore:System.Windows.Input.ExecutedRoutedEventArgs");
            ConnectExtensions.Tests.Wpf.RegisterPackScheme();
            // A tool's control is made as the tool opens: a user control is a dependency object (Mono's WindowsBase has
            // them) holding content, and loading its XAML loads nothing.
            var module = ConnectExtensions.Tests.Wpf.Module("PresentationFramework");
            var content = ConnectExtensions.Tests.Wpf.Class(module, "System.Windows.Controls.ContentControl",
                Type.GetType("System.Windows.DependencyObject, WindowsBase, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true), ("Content", typeof(object)));
            ConnectExtensions.Tests.Wpf.Class(module, "System.Windows.Controls.UserControl", content);
            var app = module.DefineType("System.Windows.Application", TypeAttributes.Public);
            app.DefineMethod("LoadComponent", MethodAttributes.Public | MethodAttributes.Static, null, new[] { typeof(object), typeof(Uri) }).GetILGenerator().Emit(OpCodes.Ret);
            app.CreateType();
        }
    }
}
