using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using ConnectExtensions.Tests;

namespace TorsaRex.Tests
{
    // Mono has no WPF. The program's composition runs over DriveViews.Tests' stand-in (linked before this file, so its
    // initializer runs first); the TorsaRex tools are WPF user controls, which their Connect views hold and which show
    // what they read. A user control is a dependency object (Mono's WindowsBase has them, with the thread that made them
    // as their dispatcher's); its named elements are made when its XAML loads, each a plain object keeping the values the
    // tool gives it (enabled, data context, content, items, selection, text).
    public static class WpfStandIn
    {
        [ModuleInitializer]
        internal static void Register()
        {
            var core = Wpf.Module("PresentationCore");
            var dependencyObject = Type.GetType("System.Windows.DependencyObject, WindowsBase, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true);
            var ui = Wpf.Class(core, "System.Windows.UIElement", dependencyObject, ("IsEnabled", typeof(bool)),
                ("IsEnabledChanged", Type.GetType("System.Windows.DependencyPropertyChangedEventHandler, WindowsBase, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true)));
            Wpf.Class(core, "System.Windows.RoutedEventArgs", typeof(EventArgs));
            var framework = Wpf.Module("PresentationFramework");
            var element = Wpf.Class(framework, "System.Windows.FrameworkElement", ui, ("DataContext", typeof(object)));
            var control = Wpf.Class(framework, "System.Windows.Controls.Control", element);
            var content = Wpf.Class(framework, "System.Windows.Controls.ContentControl", control, ("Content", typeof(object)));
            Wpf.Class(framework, "System.Windows.Controls.UserControl", content);
            var items = Wpf.Class(framework, "System.Windows.Controls.ItemsControl", control, ("ItemsSource", typeof(IEnumerable)));
            var selector = Wpf.Class(framework, "System.Windows.Controls.Primitives.Selector", items, ("SelectedIndex", typeof(int)));
            Wpf.Class(framework, "System.Windows.Controls.ComboBox", selector);
            Wpf.Class(framework, "System.Windows.Controls.DataGrid", Wpf.Class(framework, "System.Windows.Controls.Primitives.MultiSelector", selector), ("CanUserAddRows", typeof(bool)));
            Wpf.Class(framework, "System.Windows.Controls.TreeView", items);
            Wpf.Class(framework, "System.Windows.Controls.TextBox", Wpf.Class(framework, "System.Windows.Controls.Primitives.TextBoxBase", control), ("Text", typeof(string)));
            var panel = Wpf.Class(framework, "System.Windows.Controls.Panel", element);
            Wpf.Class(framework, "System.Windows.Controls.Grid", panel);
            Wpf.Class(framework, "System.Windows.Controls.StackPanel", panel);
            Wpf.Class(framework, "System.Windows.Controls.Button", Wpf.Class(framework, "System.Windows.Controls.Primitives.ButtonBase", content));
            Wpf.Class(framework, "System.Windows.Controls.DataGridTextColumn", Wpf.Class(framework, "System.Windows.Controls.DataGridBoundColumn",
                Wpf.Class(framework, "System.Windows.Controls.DataGridColumn", typeof(object))));
            var application = framework.DefineType("System.Windows.Application", TypeAttributes.Public);
            var il = application.DefineMethod("LoadComponent", MethodAttributes.Public | MethodAttributes.Static, null, new[] { typeof(object), typeof(Uri) }).GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(WpfStandIn).GetMethod(nameof(LoadComponent)));
            il.Emit(OpCodes.Ret);
            application.CreateType();
        }

        /// <summary>What loading a user control's XAML does here: its named elements are made (the control itself is one when named).</summary>
        public static void LoadComponent(object component)
        {
            // As WPF's dispatcher objects, the control has its thread's dispatcher (Mono's makes none of its own).
            _ = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            var ui = Type.GetType("System.Windows.UIElement, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true);
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
                .Where(f => ui.IsAssignableFrom(f.FieldType) && f.FieldType != component.GetType() && f.GetValue(component) == null))
            {
                field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
        }
    }
}
