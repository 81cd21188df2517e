using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using ConnectExtensions.Tests;

// Mono has no WPF: the connect device's Image is an ImageSource, and the PLC setup's kernel scans its assembly, whose
// option module view models colour by Brush. The setups' views are user controls (the tests' view is their view base)
// whose pages load images as BitmapImages of pack URIs (loading nothing here), and the solar pump's view connects its
// styles' events. Installed when the test assembly loads, before any test loads such a type.
// The views open in the program's composition: the shell's commands are RoutedCommands, and its command manager (009),
// which 017's connect command manager finds the download command in, binds each command it imports; 079's online
// manager asks WPF's command manager to requery the commands once a drive has gone on or offline. 145's S100 motor
// page hosts 071's motor and feedback setup, which names WPF's Visibility and sets the wait cursor while it loads.
internal static class WpfStandIn
{
    [ModuleInitializer]
    internal static void Register()
    {
        Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Media.Brush", "PresentationCore:System.Windows.Input.RoutedCommand",
            "PresentationCore:System.Windows.Input.CanExecuteRoutedEventArgs", "PresentationCore:System.Windows.Input.ExecutedRoutedEventArgs",
            "PresentationFramework:struct System.Windows.Thickness", "PresentationFramework:System.Windows.Controls.UserControl", "PresentationCore:enum System.Windows.Visibility",
            "PresentationFramework:enum System.Windows.MessageBoxButton", "PresentationFramework:enum System.Windows.MessageBoxImage", "PresentationFramework:enum System.Windows.MessageBoxResult");
        var module = Wpf.Module("PresentationCore");
        var image = module.DefineType("System.Windows.Media.Imaging.BitmapImage", TypeAttributes.Public, module.GetType("System.Windows.Media.ImageSource"));
        var il = image.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(Uri) }).GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, module.GetType("System.Windows.Media.ImageSource").GetConstructor(Type.EmptyTypes));
        il.Emit(OpCodes.Ret);
        image.CreateType();
        Wpf.StandInWaitCursor();
        // The summaries' handlers name WPF's message box (shown when a documentation folder is missing): it shows nothing.
        var framework = Wpf.Module("PresentationFramework");
        var messageBox = framework.DefineType("System.Windows.MessageBox", TypeAttributes.Public);
        var result = framework.GetType("System.Windows.MessageBoxResult");
        foreach (var arguments in new[] { new[] { typeof(string) }, new[] { typeof(string), typeof(string), framework.GetType("System.Windows.MessageBoxButton"), framework.GetType("System.Windows.MessageBoxImage") } })
        {
            il = messageBox.DefineMethod("Show", MethodAttributes.Public | MethodAttributes.Static, result, arguments).GetILGenerator();
            il.Emit(OpCodes.Ldc_I4_0);
            il.Emit(OpCodes.Ret);
        }
        messageBox.CreateType();
        var commands = module.DefineType("System.Windows.Input.CommandManager", TypeAttributes.Public);
        commands.DefineMethod("InvalidateRequerySuggested", MethodAttributes.Public | MethodAttributes.Static).GetILGenerator().Emit(OpCodes.Ret);
        commands.CreateType();
        var handlers = new[] { "Executed", "CanExecute" }.Select(kind =>
        {
            var handler = module.DefineType("System.Windows.Input." + kind + "RoutedEventHandler", TypeAttributes.Public | TypeAttributes.Sealed, typeof(MulticastDelegate));
            handler.DefineConstructor(MethodAttributes.Public | MethodAttributes.RTSpecialName | MethodAttributes.SpecialName, CallingConventions.Standard,
                new[] { typeof(object), typeof(IntPtr) }).SetImplementationFlags(MethodImplAttributes.Runtime);
            handler.DefineMethod("Invoke", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.NewSlot, null,
                new[] { typeof(object), module.GetType("System.Windows.Input." + kind + "RoutedEventArgs") }).SetImplementationFlags(MethodImplAttributes.Runtime);
            return handler.CreateType();
        }).ToArray();
        var binding = module.DefineType("System.Windows.Input.CommandBinding", TypeAttributes.Public);
        il = binding.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(System.Windows.Input.ICommand), handlers[0], handlers[1] }).GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
        il.Emit(OpCodes.Ret);
        var bindings = module.DefineType("System.Windows.Input.CommandBindingCollection", TypeAttributes.Public);
        bindings.DefineDefaultConstructor(MethodAttributes.Public);
        il = bindings.DefineMethod("Add", MethodAttributes.Public, typeof(int), new[] { binding.CreateType() }).GetILGenerator();
        il.Emit(OpCodes.Ldc_I4_0);
        il.Emit(OpCodes.Ret);
        bindings.CreateType();
        var styleConnector = Wpf.Module("PresentationFramework").DefineType("System.Windows.Markup.IStyleConnector", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
        styleConnector.DefineMethod("Connect", MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.NewSlot | MethodAttributes.HideBySig,
            null, new[] { typeof(int), typeof(object) });
        styleConnector.CreateType();
        Wpf.RegisterPackScheme();
        // 033's brake diagram legends give each field's place as WPF's ThicknessConverter reads a Thickness from a
        // JSON string ("left,top,right,bottom"): the stand-in reads such a string too (placing nothing).
        TypeDescriptor.AddAttributes(Type.GetType("System.Windows.Thickness, PresentationFramework", true), new TypeConverterAttribute(typeof(ThicknessFromString)));
    }

    private sealed class ThicknessFromString : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            => Activator.CreateInstance(Type.GetType("System.Windows.Thickness, PresentationFramework", true));
    }
}
