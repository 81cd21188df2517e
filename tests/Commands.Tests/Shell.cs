/*
 * Gives the command tests a shell without WPF. A module initializer emits the WPF types the
 * commands touch before any test runs. Compose builds a MEF container from the given parts and
 * points the process-wide service locator at it. Thin wrappers call a command's IsAvailable,
 * CanExecute and Execute with a context whose parameter is the device, and Device builds mocked
 * devices from a product number.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.ComponentModel.Composition.Hosting;
using ConnectExtensions.Tests;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using Moq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Commands.Tests
{
    /// <summary>
    /// The shell as the commands meet it: MEF with the exports a test hands in, and the one message service that
    /// MessageDialog keeps once it has looked it up. Mono has no WPF: the commands' RoutedCommand base and the message
    /// box enums are stood in when the test assembly loads.
    /// </summary>
    internal static class Shell
    {
        /// <summary>
        /// Tests change its answers with new setups rather than a new mock. Test parallelization is
        /// disabled for the assembly, so those setups do not race.
        /// </summary>
        internal static readonly Mock<IMessageService> Messages = new Mock<IMessageService>();

        /// <summary>
        /// The module initializer runs before any other code in this assembly, so the emitted types
        /// exist before a command type is loaded.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void StandIns()
        {
            Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource", "PresentationCore:System.Windows.Input.RoutedCommand", "PresentationCore:System.Windows.Input.CanExecuteRoutedEventArgs",
                "PresentationCore:System.Windows.Input.ExecutedRoutedEventArgs",
                "PresentationFramework:enum System.Windows.MessageBoxResult", "PresentationFramework:enum System.Windows.MessageBoxButton",
                "PresentationFramework:enum System.Windows.MessageBoxImage", "PresentationFramework:enum System.Windows.WindowState",
                "PresentationFramework:System.Windows.Data.IValueConverter");
            Wpf.RegisterPackScheme();
            // The drive-to-file command shows a wait cursor while it merges and saves: Cursors.Wait and
            // Mouse.OverrideCursor are added (doing nothing) to the PresentationCore stand-in.
            var module = Wpf.Module("PresentationCore");
            var cursor = module.DefineType("System.Windows.Input.Cursor", System.Reflection.TypeAttributes.Public).CreateType();
            var cursors = module.DefineType("System.Windows.Input.Cursors", System.Reflection.TypeAttributes.Public);
            var mouse = module.DefineType("System.Windows.Input.Mouse", System.Reflection.TypeAttributes.Public);
            // Only accessor methods are emitted, with no property metadata, and calls compiled
            // against a property bind to the get_ and set_ methods by name and signature. Getters
            // return a null Cursor; the setter ignores its argument.
            foreach (var (type, method) in new[] { (cursors, "get_Wait"), (mouse, "get_OverrideCursor"), (mouse, "set_OverrideCursor") })
            {
                bool setter = method.StartsWith("set_");
                var il = type.DefineMethod(method, System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.Static,
                    setter ? null : cursor, setter ? new[] { cursor } : null).GetILGenerator();
                if (!setter) il.Emit(System.Reflection.Emit.OpCodes.Ldnull);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
            }
            cursors.CreateType();
            mouse.CreateType();
            // 079's online manager asks WPF's command manager to requery the commands once a drive has gone on or offline.
            var commands = module.DefineType("System.Windows.Input.CommandManager", System.Reflection.TypeAttributes.Public);
            // An empty static method, so a requery request has no effect.
            commands.DefineMethod("InvalidateRequerySuggested", System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.Static)
                .GetILGenerator().Emit(System.Reflection.Emit.OpCodes.Ret);
            commands.CreateType();
            // The shell's command manager binds each command it imports: the binding, its handlers and its collection.
            var handlers = new[] { "Executed", "CanExecute" }.Select(kind =>
            {
                // Each delegate type gets a constructor taking object and IntPtr and an Invoke
                // whose bodies the runtime provides, the shape every delegate has.
                var handler = module.DefineType("System.Windows.Input." + kind + "RoutedEventHandler", System.Reflection.TypeAttributes.Public | System.Reflection.TypeAttributes.Sealed, typeof(System.MulticastDelegate));
                handler.DefineConstructor(System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.RTSpecialName | System.Reflection.MethodAttributes.SpecialName, System.Reflection.CallingConventions.Standard,
                    new[] { typeof(object), typeof(System.IntPtr) }).SetImplementationFlags(System.Reflection.MethodImplAttributes.Runtime);
                // Invoke's argument type is looked up by name in the module, so the routed event
                // args types must exist first. The Wpf.StandIn call at the top of this method
                // emits them.
                handler.DefineMethod("Invoke", System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.Virtual | System.Reflection.MethodAttributes.NewSlot, null,
                    new[] { typeof(object), module.GetType("System.Windows.Input." + kind + "RoutedEventArgs") }).SetImplementationFlags(System.Reflection.MethodImplAttributes.Runtime);
                return handler.CreateType();
            }).ToArray();
            var binding = module.DefineType("System.Windows.Input.CommandBinding", System.Reflection.TypeAttributes.Public);
            binding.DefineDefaultConstructor(System.Reflection.MethodAttributes.Public);
            // This constructor only runs object's constructor. The command and both handlers are
            // dropped, so no binding ever routes execution.
            var bind = binding.DefineConstructor(System.Reflection.MethodAttributes.Public, System.Reflection.CallingConventions.Standard,
                new[] { typeof(System.Windows.Input.ICommand), handlers[0], handlers[1] }).GetILGenerator();
            bind.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
            bind.Emit(System.Reflection.Emit.OpCodes.Call, typeof(object).GetConstructor(System.Type.EmptyTypes));
            bind.Emit(System.Reflection.Emit.OpCodes.Ret);
            var bindings = module.DefineType("System.Windows.Input.CommandBindingCollection", System.Reflection.TypeAttributes.Public);
            bindings.DefineDefaultConstructor(System.Reflection.MethodAttributes.Public);
            // Add ignores the binding and returns 0. The binding type is completed here because it
            // is Add's parameter type.
            var add = bindings.DefineMethod("Add", System.Reflection.MethodAttributes.Public, typeof(int), new[] { binding.CreateType() }).GetILGenerator();
            add.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
            add.Emit(System.Reflection.Emit.OpCodes.Ret);
            bindings.CreateType();
            // The advanced transfer dialog reads the Shift key as it lists the drives: no key is down.
            var keyboard = module.DefineType("System.Windows.Input.Keyboard", System.Reflection.TypeAttributes.Public);
            var isKeyDown = keyboard.DefineMethod("IsKeyDown", System.Reflection.MethodAttributes.Public | System.Reflection.MethodAttributes.Static,
                typeof(bool), new[] { typeof(System.Windows.Input.Key) }).GetILGenerator();
            isKeyDown.Emit(System.Reflection.Emit.OpCodes.Ldc_I4_0);
            isKeyDown.Emit(System.Reflection.Emit.OpCodes.Ret);
            keyboard.CreateType();
        }

        internal static CompositionContainer Compose(params System.Type[] parts)
        {
            // Every call builds a new container whose catalog holds only the given parts, and the
            // shared Messages mock is exported into each one.
            var container = new CompositionContainer(new TypeCatalog(parts));
            container.ComposeExportedValue(Messages.Object);
            // Telemetry is set up again on each call with a mock whose members return further
            // mocks.
            FenveZa.Setup.Telemetry.TelemetryProvider.Init(new Mock<FenveZa.Setup.Telemetry.ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            SystemInstances.Initialise(container);
            // SystemInstances and the service locator are static, so they point at the container
            // composed last. A test that composes twice leaves code resolving through them on the
            // second container.
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            return container;
        }

        // Commands are passed as object: a helper whose signature names a command type fails to load (RoutedCommand)
        // when a runner reflects over it before the stand-ins are in.
        internal static T Command<T>(CompositionContainer container) =>
            container.GetExportedValues<FenveZa.ActivityShell.Commands.Command>().OfType<T>().Single();

        /// <summary>
        /// Each wrapper casts to Command, which throws for any other object. It builds a fresh
        /// CommandContext with a null first argument and the given parameter.
        /// </summary>
        internal static bool Available(object command, object parameter) =>
            ((FenveZa.ActivityShell.Commands.Command)command).IsAvailable(new FenveZa.ActivityShell.Commands.CommandContext(null, parameter));

        internal static bool CanExecute(object command, object parameter) =>
            ((FenveZa.ActivityShell.Commands.Command)command).CanExecute(new FenveZa.ActivityShell.Commands.CommandContext(null, parameter));

        internal static void Execute(object command, object parameter) =>
            ((FenveZa.ActivityShell.Commands.Command)command).Execute(new FenveZa.ActivityShell.Commands.CommandContext(null, parameter));

        /// <summary>
        /// The device type, family and product come from the Products lookups for the number; the
        /// last argument is always 1.
        /// </summary>
        internal static IClassifier Product(int id) => new Classifier(Products.GetDeviceType(id), Products.GetFamily(id), Products.GetProduct(id), 1);

        /// <summary>
        /// Only classifier, type, online state and slot number are set up, and by default the
        /// device is Offline in slot 0. Callers add further setups, such as ParentDrive or Menus,
        /// to the returned mock.
        /// </summary>
        internal static Mock<T> Device<T>(int product, OnlineState state = OnlineState.Offline, int slot = 0) where T : class, IDevice
        {
            var device = new Mock<T>();
            device.Setup(d => d.Classifier).Returns(Product(product));
            device.Setup(d => d.Type).Returns(Products.GetDeviceType(product));
            device.Setup(d => d.OnlineState).Returns(state);
            device.Setup(d => d.SlotNumber).Returns(slot);
            return device;
        }
    }
}
