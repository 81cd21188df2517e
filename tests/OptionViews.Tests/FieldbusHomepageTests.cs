/*
 * Makes the option homepages testable on Mono. A module initializer registers WPF types through
 * the Wpf helper and emits two more types with empty bodies. The test then builds a MEF container
 * with the dashboard's view creator, five option homepage view models and mocks for the services
 * they import, and installs it as the global service locator. It asks the project dashboard's view
 * finder, created by reflection, for the view of a slot holding a mocked module. It checks the
 * homepage type picked for the module's product and that the homepage is bound to that module.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Reflection.Emit;
using ConnectExtensions.Tests;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Common.SharedDashboard.Tools;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using Moq;
using Xunit;

namespace OptionViews.Tests
{
    // Mono has no WPF: the shell's commands are RoutedCommands, the homepage's sections name a WPF Orientation, and
    // Mono compiles the homepage's setup section only when the ribbon's image (BitmapImage(Uri)) and its panel's
    // UIElementCollection.Add exist (never called here: the shell offers no ribbon buttons). Stood in as the assembly loads.
    internal static class WpfStandIn
    {
        /// <summary>
        /// ModuleInitializer makes Register run once when the test assembly loads, before any of
        /// its types are used.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            // Each string names an assembly and a full type name, separated by a colon. The
            // Orientation entry is marked as an enum.
            Wpf.StandIn("PresentationCore:System.Windows.Input.RoutedCommand", "PresentationCore:System.Windows.Input.CommandBindingCollection",
                "PresentationCore:System.Windows.UIElement", "PresentationCore:System.Windows.Media.ImageSource", "PresentationFramework:enum System.Windows.Controls.Orientation");
            // BitmapImage derives from the ImageSource registered just above, so the StandIn call
            // must come first.
            var core = Wpf.Module("PresentationCore");
            var image = core.DefineType("System.Windows.Media.Imaging.BitmapImage", TypeAttributes.Public, core.GetType("System.Windows.Media.ImageSource"));
            // The Uri constructor's body is a single ret, with no call to a base constructor.
            image.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(Uri) }).GetILGenerator().Emit(OpCodes.Ret);
            // CreateType completes the builder. Before that call the type can't be used.
            image.CreateType();
            var children = Wpf.Module("PresentationFramework").DefineType("System.Windows.Controls.UIElementCollection", TypeAttributes.Public);
            // Add takes a UIElement and returns an int. Its body pushes 0 and returns it.
            var il = children.DefineMethod("Add", MethodAttributes.Public, typeof(int), new[] { core.GetType("System.Windows.UIElement") }).GetILGenerator();
            il.Emit(OpCodes.Ldc_I4_0);
            il.Emit(OpCodes.Ret);
            children.CreateType();
        }
    }

    public class FieldbusHomepageTests : IDisposable
    {
        /// <summary>
        /// Kept in a field so Dispose can release it. xUnit makes a new class instance for every
        /// test case and disposes it afterwards.
        /// </summary>
        private CompositionContainer _container;

        // The project dashboard of a slot holding a fieldbus or MCi module opens, on the module, the homepage that the
        // module's option part exports for the module's product (all exported side by side, as the shell
        // loads them), not the fallback dashboard of a module with none.
        [Theory]
        [InlineData(typeof(FenveZa.Virgo.Views.Options.UF703ProfibusViews.ViewModels.OptionHomepageViewModel), Products.SiProfibus)]
        [InlineData(typeof(FenveZa.Virgo.Views.Options.UF707CanopenViews.ViewModels.OptionHomepageViewModel), Products.SiCanOpen)]
        [InlineData(typeof(FenveZa.Virgo.Views.Options.UF707DeviceNetViews.ViewModels.OptionHomepageViewModel), Products.SiDeviceNet)]
        [InlineData(typeof(FenveZa.Virgo.Views.Options.UF722VaranViews.ViewModels.OptionHomepageViewModel), Products.SiVaran)]
        [InlineData(typeof(FenveZa.Virgo.Views.Options.MCiViews.ViewModels.MCi210HomepageViewModel), Products.MCi210)]
        public void ProjectDashboard_OpensTheModulesOwnHomepage_OnTheModule(Type homepage, int productId)
        {
            var views = new Mock<IViewManager>();
            // Any view name gets a bare view info mock.
            views.Setup(m => m.GetViewInfo(It.IsAny<string>())).Returns(new Mock<IDeviceViewInfo>().Object);
            var activity = new Mock<IActivitySwitcher>();
            // Reports the project activity, whose id starts the contract name of the view manager
            // exported below.
            activity.Setup(a => a.CurrentActivityId).Returns("Virgo.Activity.Project");

            // The view creator type is found by its full name in the assembly of
            // DashboardViewFinder. All five homepages go into one catalog, so the finder has to
            // tell them apart by product rather than take the only export.
            _container = new CompositionContainer(new TypeCatalog(typeof(DashboardViewFinder).Assembly.GetType("FenveZa.Virgo.Views.Common.SharedDashboard.Tools.ViewCreator"),
                typeof(FenveZa.Virgo.Views.Options.UF703ProfibusViews.ViewModels.OptionHomepageViewModel), typeof(FenveZa.Virgo.Views.Options.UF707CanopenViews.ViewModels.OptionHomepageViewModel),
                typeof(FenveZa.Virgo.Views.Options.UF707DeviceNetViews.ViewModels.OptionHomepageViewModel), typeof(FenveZa.Virgo.Views.Options.UF722VaranViews.ViewModels.OptionHomepageViewModel),
                typeof(FenveZa.Virgo.Views.Options.MCiViews.ViewModels.MCi210HomepageViewModel)));
            _container.ComposeExportedValue(new Mock<ICommandManager>().Object);
            _container.ComposeExportedValue(activity.Object);
            // The filter factory is exported under a contract name. The view manager is exported
            // twice, under the project activity's name and under its own type, so imports of
            // either kind are met.
            _container.ComposeExportedValue("Virgo.UI.Views.Common.BlockDiagrams.FilterFactory", new Mock<IDeviceFilterFactory>().Object);
            _container.ComposeExportedValue("Virgo.Activity.Project.ViewManager", views.Object);
            _container.ComposeExportedValue(views.Object);
            // Both SystemInstances and the service locator use this container. Dispose clears the
            // locator so no later test sees it.
            SystemInstances.Initialise(_container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(_container);

            var module = new Mock<IOption>();
            // The module's classifier is built from the row's product id through the Products
            // family and product lookups.
            module.Setup(o => o.Classifier).Returns(new Classifier(DeviceType.Option, Products.GetFamily(productId), Products.GetProduct(productId)));
            var slot = new Mock<ISlot>();
            slot.Setup(s => s.Device).Returns(module.Object);
            // The finder type is found by its full name, and CreateInstance is allowed to use a
            // non-public constructor.
            var finder = (IDashboardDeviceViewFinder)Activator.CreateInstance(typeof(FenveZa.Virgo.Views.Common.ProjectDashboard.ViewModels.ProjectDriveDashboardViewModel).Assembly
                .GetType("FenveZa.Virgo.Views.Common.ProjectDashboard.Tools.ProjectDashboardViewFinder"), true);

            var view = (OptionHomepageViewModelBase)finder.FindDashboardView(null, slot.Object);

            Assert.IsType(homepage, view);
            // The homepage must hold the very module mock from the slot, not a copy.
            Assert.Same(module.Object, view.Device);
        }

        public void Dispose()
        {
            SystemInstances.ServiceLocator = null;
            _container?.Dispose();
        }
    }
}
