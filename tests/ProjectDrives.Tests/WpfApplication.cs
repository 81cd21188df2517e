using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using ConnectExtensions.Tests;

namespace ProjectDrives.Tests
{
    /// <summary>
    /// Mono has no WPF. The project, its manager and the drive factory run their listeners, recent-file entry and
    /// disposal through Application.Current.Dispatcher; Mono's WindowsBase has a Dispatcher, so a stand-in
    /// PresentationFramework whose Application.Current is a DispatcherObject of the calling thread lets them run inline
    /// (added to Wpf.cs's PresentationFramework stand-in, which has no Application). Its message-box enums are named in the dialogs' signatures.
    /// </summary>
    public static class WpfApplication
    {
        [ModuleInitializer]
        internal static void Install()
        {
            Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Input.RoutedCommand",
                "PresentationCore:System.Windows.Input.CommandBindingCollection", "PresentationFramework:enum System.Windows.MessageBoxResult",
                "PresentationFramework:enum System.Windows.MessageBoxButton", "PresentationFramework:enum System.Windows.MessageBoxImage",
                "PresentationFramework:enum System.Windows.WindowState");
            Wpf.RegisterPackScheme();
            var module = Wpf.Module("PresentationFramework");
            // WPF's Application is a DispatcherObject: the code reads its Dispatcher through DispatcherObject.
            var app = module.DefineType("System.Windows.Application", TypeAttributes.Public, typeof(DispatcherObject));
            var ctor = app.DefineDefaultConstructor(MethodAttributes.Public);
            var getter = app.DefineMethod("get_Current", MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.Static, app, Type.EmptyTypes);
            var il = getter.GetILGenerator();
            il.Emit(OpCodes.Newobj, ctor);
            il.Emit(OpCodes.Call, typeof(WpfApplication).GetMethod(nameof(OnThisThread)));
            il.Emit(OpCodes.Ret);
            app.DefineProperty("Current", PropertyAttributes.None, app, null).SetGetMethod(getter);
            app.CreateType();
        }
    
        /// <summary>Mono's DispatcherObject takes the Dispatcher of the thread it records, which its constructor leaves unset.</summary>
        public static DispatcherObject OnThisThread(DispatcherObject application)
        {
            typeof(DispatcherObject).GetField("base_thread", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(application, System.Threading.Thread.CurrentThread);
            return Dispatcher.CurrentDispatcher == null ? null : application;
        }
    }
}
