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
            var ui = Class(core, "System.Windows.UIElement", dependencyObject, ("IsEnabled", typeof(bool)),
                ("IsEnabledChanged", Type.GetType("System.Windows.DependencyPropertyChangedEventHandler, WindowsBase, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true)));
            Class(core, "System.Windows.RoutedEventArgs", typeof(EventArgs));
            var framework = Wpf.Module("PresentationFramework");
            var element = Class(framework, "System.Windows.FrameworkElement", ui, ("DataContext", typeof(object)));
            var control = Class(framework, "System.Windows.Controls.Control", element);
            var content = Class(framework, "System.Windows.Controls.ContentControl", control, ("Content", typeof(object)));
            Class(framework, "System.Windows.Controls.UserControl", content);
            var items = Class(framework, "System.Windows.Controls.ItemsControl", control, ("ItemsSource", typeof(IEnumerable)));
            var selector = Class(framework, "System.Windows.Controls.Primitives.Selector", items, ("SelectedIndex", typeof(int)));
            Class(framework, "System.Windows.Controls.ComboBox", selector);
            Class(framework, "System.Windows.Controls.DataGrid", Class(framework, "System.Windows.Controls.Primitives.MultiSelector", selector), ("CanUserAddRows", typeof(bool)));
            Class(framework, "System.Windows.Controls.TreeView", items);
            Class(framework, "System.Windows.Controls.TextBox", Class(framework, "System.Windows.Controls.Primitives.TextBoxBase", control), ("Text", typeof(string)));
            var panel = Class(framework, "System.Windows.Controls.Panel", element);
            Class(framework, "System.Windows.Controls.Grid", panel);
            Class(framework, "System.Windows.Controls.StackPanel", panel);
            Class(framework, "System.Windows.Controls.Button", Class(framework, "System.Windows.Controls.Primitives.ButtonBase", content));
            Class(framework, "System.Windows.Controls.DataGridTextColumn", Class(framework, "System.Windows.Controls.DataGridBoundColumn",
                Class(framework, "System.Windows.Controls.DataGridColumn", typeof(object))));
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

        /// <summary>A class with a default constructor and the properties, each keeping its value (an event, of a delegate type, keeps no handler).</summary>
        private static Type Class(ModuleBuilder module, string name, Type parent, params (string name, Type type)[] properties)
        {
            var type = module.DefineType(name, TypeAttributes.Public, parent);
            type.DefineDefaultConstructor(MethodAttributes.Public);
            foreach (var (property, propertyType) in properties)
            {
                if (typeof(Delegate).IsAssignableFrom(propertyType))
                {
                    var handlers = type.DefineEvent(property, EventAttributes.None, propertyType);
                    handlers.SetAddOnMethod(Accessor(type, "add_" + property, propertyType));
                    handlers.SetRemoveOnMethod(Accessor(type, "remove_" + property, propertyType));
                    continue;
                }

                var field = type.DefineField("_" + property, propertyType, FieldAttributes.Private);
                var getter = type.DefineMethod("get_" + property, MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, propertyType, Type.EmptyTypes);
                var il = getter.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldfld, field);
                il.Emit(OpCodes.Ret);
                var setter = type.DefineMethod("set_" + property, MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, null, new[] { propertyType });
                il = setter.GetILGenerator();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Stfld, field);
                il.Emit(OpCodes.Ret);
                var definition = type.DefineProperty(property, PropertyAttributes.None, propertyType, null);
                definition.SetGetMethod(getter);
                definition.SetSetMethod(setter);
            }

            return type.CreateType();
        }

        private static MethodBuilder Accessor(TypeBuilder type, string name, Type handler)
        {
            var accessor = type.DefineMethod(name, MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, null, new[] { handler });
            accessor.GetILGenerator().Emit(OpCodes.Ret);
            return accessor;
        }
    }
}
