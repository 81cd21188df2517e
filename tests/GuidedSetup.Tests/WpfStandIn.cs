using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using ConnectExtensions.Tests;

// Mono has no WPF: the connect device's Image is an ImageSource, and the PLC setup's kernel scans its assembly, whose
// option module view models colour by Brush. The setups' views are user controls (the tests' view is their view base)
// whose pages load images as BitmapImages of pack URIs (loading nothing here), and the solar pump's view connects its
// styles' events. Installed when the test assembly loads, before any test loads such a type.
internal static class WpfStandIn
{
    [ModuleInitializer]
    internal static void Register()
    {
        Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Media.Brush",
            "PresentationFramework:System.Windows.Thickness", "PresentationFramework:System.Windows.Controls.UserControl");
        var module = Wpf.Module("PresentationCore");
        var image = module.DefineType("System.Windows.Media.Imaging.BitmapImage", TypeAttributes.Public, module.GetType("System.Windows.Media.ImageSource"));
        var il = image.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(Uri) }).GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, module.GetType("System.Windows.Media.ImageSource").GetConstructor(Type.EmptyTypes));
        il.Emit(OpCodes.Ret);
        image.CreateType();
        var styleConnector = Wpf.Module("PresentationFramework").DefineType("System.Windows.Markup.IStyleConnector", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
        styleConnector.DefineMethod("Connect", MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.NewSlot | MethodAttributes.HideBySig,
            null, new[] { typeof(int), typeof(object) });
        styleConnector.CreateType();
        Wpf.RegisterPackScheme();
    }
}
