/*
 * Registers the fast-start view model, configuration, coordinators, services, functions and
 * repository with the kernel. Most of them are singletons, so one shared instance serves every
 * consumer. A convention scan binds every class in this assembly that implements IPageDescriptor
 * to all of its interfaces as a singleton, and this is how the Motor, Control, Speed and Summary
 * descriptors are registered. The tab title service alone uses parent scope, so each object that
 * receives one gets its own instance, which lives as long as that object does.
 */
using FenveZa.GuidedSetup.FastStart.Configuration;
using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.FastStart.Functions.DriveResetService;
using FenveZa.GuidedSetup.FastStart.Services.ContentService;
using FenveZa.GuidedSetup.FastStart.Services.ContextHelpService;
using FenveZa.GuidedSetup.FastStart.Services.TabTitleService;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using Ninject;
using Ninject.Modules;
using Ninject.Extensions.Conventions;
using Ninject.Extensions.NamedScope;

namespace FenveZa.GuidedSetup.FastStart.Ninject
{
    /// <summary>
    /// The coordinator, service and function bindings depend on the shared interfaces listed above
    /// and map each one to its fast-start implementation.
    /// </summary>
    public class FastStartModules : NinjectModule
    {
        #region INinjectModule Overrides

        /// <summary>
        /// Loads the module into the kernel.
        /// Controls the bindings for the code in the module.
        /// </summary>
        public override void Load()
        {
            // Top level view model
            Bind<FastStartViewModel>().To<FastStartViewModel>().InSingletonScope();

            // Configuration
            Bind<IHeliumConfiguration>().To<HeliumConfiguration>().InSingletonScope();

            // Coordinators
            Bind<IWelcomePageSetupCoordinator>().To<WelcomePageSetupCoordinator>().InSingletonScope();
            // Singleton scope means that every page asking for this coordinator gets the same
            // instance and therefore the same state.
            Bind<IControlSetupCoordinator>().To<ControlSetupCoordinator>().InSingletonScope();
            Bind<ISpeedSetupCoordinator>().To<SpeedSetupCoordinator>().InSingletonScope();
            // Because this is a singleton, the apply-setup flow items are built only once for each
            // kernel.
            Bind<IApplySetupCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            // Page descriptors
            Kernel.Bind(x => x.FromThisAssembly().SelectAllClasses().InheritedFrom<IPageDescriptor>().BindAllInterfaces()
                .Configure(b => b.InSingletonScope()));

            // Services
            Bind<ITabTitleService>().To<TabTitleService>().InParentScope();
            // A single instance of each of these services is shared across the whole wizard.
            Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            // One content service is bound for each of the motor, control and speed pages.
            Bind<IMotorSetupContentService>().To<MotorSetupContentService>().InSingletonScope();
            Bind<IControlSetupContentService>().To<ControlSetupContentService>().InSingletonScope();
            Bind<ISpeedSetupContentService>().To<SpeedSetupContentService>().InSingletonScope();
            // This service is for the apply-setup page and is bound the same way as the other
            // content services.
            Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();

            // Functions
            Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();

            // Repositories
            Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();
        }

        #endregion
    }
}
