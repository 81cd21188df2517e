using ConnectExtensions.Tests;

// Mono has no WPF: the connect device's image and command types, the pages' notification visibilities and message
// boxes, and the S100 setup's kernel, which scans its assembly (brushes, images, margins). 071's page shows a wait
// cursor while it initialises its views: Cursors.Wait and Mouse.OverrideCursor are added, doing nothing. Installed
// when the test assembly loads, before any test loads such a type.
internal static class WpfStandIn
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Register()
    {
        Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Input.RoutedCommand",
            "PresentationCore:enum System.Windows.Visibility", "PresentationFramework:enum System.Windows.MessageBoxResult",
            "PresentationFramework:enum System.Windows.MessageBoxButton", "PresentationFramework:enum System.Windows.MessageBoxImage",
            "PresentationCore:System.Windows.Media.Brush", "PresentationCore:System.Windows.Media.Imaging.BitmapImage",
            "PresentationFramework:System.Windows.Thickness", "PresentationFramework:enum System.Windows.ResourceDictionaryLocation");
        Wpf.StandInWaitCursor();
        // 064's assembly carries ThemeInfo, which its string resources read (the neutral language among its attributes):
        // the attribute with the (location, location) constructor it names.
        var module = Wpf.Module("PresentationFramework");
        var location = module.GetType("System.Windows.ResourceDictionaryLocation");
        var themeInfo = module.DefineType("System.Windows.ThemeInfoAttribute", System.Reflection.TypeAttributes.Public, typeof(System.Attribute));
        var il = themeInfo.DefineConstructor(System.Reflection.MethodAttributes.Public, System.Reflection.CallingConventions.Standard, new[] { location, location }).GetILGenerator();
        il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
        il.Emit(System.Reflection.Emit.OpCodes.Call, typeof(System.Attribute).GetConstructor(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, System.Type.EmptyTypes, null));
        il.Emit(System.Reflection.Emit.OpCodes.Ret);
        themeInfo.CreateType();
    }
}
