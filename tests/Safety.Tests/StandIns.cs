using System.Reflection;
using System.Reflection.Emit;
using ConnectExtensions.Tests;

namespace Safety.Tests
{
    /// <summary>
    /// The WPF types that the safety dialogs and setup view models name in their fields and signatures (the shell
    /// command's RoutedCommand base, the dialog window's resize mode, the value converters, image types) and the
    /// command manager the view models call.
    /// </summary>
    internal static class StandIns
    {
        internal static void Install()
        {
            Wpf.StandIn("PresentationFramework:System.Windows.Controls.TabItem", "PresentationCore:System.Windows.Input.RoutedCommand", "PresentationCore:System.Windows.Input.CommandBindingCollection",
                "PresentationCore:System.Windows.Media.ImageSource", "PresentationFramework:enum System.Windows.ResizeMode", "PresentationFramework:enum System.Windows.WindowState",
                "PresentationFramework:System.Windows.Data.IValueConverter", "PresentationFramework:System.Windows.Data.IMultiValueConverter");
            // The command manager the view models ask to requery their commands' state.
            lock (typeof(StandIns))
            {
                var module = Wpf.Module("PresentationCore");
                if (module.GetType("System.Windows.Input.CommandManager") == null)
                {
                    var commandManager = module.DefineType("System.Windows.Input.CommandManager", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
                    commandManager.DefineMethod("InvalidateRequerySuggested", MethodAttributes.Public | MethodAttributes.Static).GetILGenerator().Emit(OpCodes.Ret);
                    commandManager.CreateType();
                }
            }
            Wpf.RegisterPackScheme();
        }
    }
}
