/*
 * Registers the SolarPump-specific bindings in a Ninject module, which the kernel loads alongside
 * the shared modules. Most registrations are singletons, so each interface resolves to one
 * instance for the lifetime of the kernel, and every consumer of that interface sees the same
 * state. Some bindings map a single implementation to two interfaces, and the page descriptors are
 * found by scanning the assembly instead of being listed. The factory binding has no concrete
 * class: Ninject.Extensions.Factory generates the implementation of the factory interface at
 * runtime.
 */
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.SolarPump.Functions.DriveResetService;
using FenveZa.GuidedSetup.SolarPump.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.SolarPump.Initializers.SettingsInitializers.OptionModule;
using FenveZa.GuidedSetup.SolarPump.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.SolarPump.PageViewModels.PageDescriptors;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Services.ContextHelpService;
using FenveZa.GuidedSetup.SolarPump.Services.TabTitleService;
using Ninject.Extensions.Conventions;
using Ninject.Extensions.Factory;
using Ninject.Extensions.NamedScope;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.SolarPump.Ninject
{
    /// <summary>
    /// Defines the <see cref="SolarPumpModules" />.
    /// </summary>
    public class SolarPumpModules : NinjectModule
    {
        #region Methods

        /// <summary>
        /// Load.
        /// </summary>
        public override void Load()
        {
            // Shared Helpers.
            Bind<IIoParameterContentModelHelper>().To<IoParameterContentModelHelper>().InSingletonScope();

            // IoT SolarPump View Models.
            Bind<SolarPumpViewModel>().To<SolarPumpViewModel>().InSingletonScope();

            // IoT SolarPump Configuration.
            Bind<ISolarPumpConfiguration, ISettingsProviderImportExport>().To<SolarPumpConfiguration>().InSingletonScope();

            // Shared Factories.
            Bind<IOptionModuleSelectorModelAutoFactory>().ToFactory().InSingletonScope();

            // IoT SolarPump Coordinators.
            Bind<ISolarPumpModeCoordinator>().To<SolarPumpModeCoordinator>().InSingletonScope();
            // Each coordinator is a singleton. A page view model and any other class injected with
            // the same coordinator interface therefore share one object and see each other's
            // changes to its collections and selections. Changing one of these to transient scope
            // would give each consumer its own separate copy.
            Bind<IAutoAndManualCoordinator>().To<AutoAndManualCoordinator>().InSingletonScope();
            Bind<IPIDCoordinator>().To<PIDCoordinator>().InSingletonScope();
            Bind<IStartAndStopCoordinator>().To<StartAndStopCoordinator>().InSingletonScope();
            Bind<IDryWellCoordinator>().To<DryWellCoordinator>().InSingletonScope();
            Bind<IPowerSupplyCoordinator>().To<PowerSupplyCoordinator>().InSingletonScope();
            Bind<IVolumeAndFlowCoordinator>().To<VolumeAndFlowCoordinator>().InSingletonScope();
            Bind<IPumpCleaningCoordinator>().To<PumpCleaningCoordinator>().InSingletonScope();
            Bind<ICascadeCoordinator>().To<CascadeCoordinator>().InSingletonScope();
            Bind<IStatusCoordinator>().To<StatusCoordinator>().InSingletonScope();

            // IoT SolarPump SettingsInitializers.
            Bind<ISettingsInitializer>().To<OptionModuleSettingsInitializer>().InSingletonScope();

            // IoT SolarPump Functions.
            Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();

            // IoT SolarPump Coordinators (Apply Setup).
            Bind<IApplySetupWithDocumentationFeedbackCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            // IoT SolarPump Monitors.
            Bind<IServiceMonitor>().To<OptionModuleServiceMonitor>().InSingletonScope();
           
            // Shared Services.
            Bind<ITabTitleService>().To<TabTitleService>().InParentScope();
            // The implementation is written with a qualified name, which the compiler resolves
            // against the enclosing namespaces. This picks a DocumentationService under a
            // Services.DocumentationService namespace rather than relying on the imported using
            // directives.
            Bind<IDocumentationService>().To<Services.DocumentationService.DocumentationService>().InSingletonScope();
            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            // Because both interfaces sit in one binding, the singleton scope yields one shared
            // instance for IOptionModuleService and IOptionModuleWithSelectionReasonService. As a
            // result, the selected-device events raised through one interface are seen by
            // subscribers of the other, such as the option module service monitor. Splitting this
            // into two separate bindings would create two independent instances.
            Bind<IOptionModuleService, IOptionModuleWithSelectionReasonService>().To<OptionModuleWithSelectionReasonService>().InSingletonScope();

            // IoT SolarPump Services.
            Bind<IMotorSetupContentService>().To<MotorSetupContentService>().InSingletonScope();
            // Content services are singletons, each registered for its own interface.
            Bind<IAutoAndManualContentService>().To<AutoAndManualContentService>().InSingletonScope();
            Bind<IPIDContentService>().To<PIDContentService>().InSingletonScope();
            Bind<IStartAndStopContentService>().To<StartAndStopContentService>().InSingletonScope();
            Bind<IDryWellContentService>().To<DryWellContentService>().InSingletonScope();
            Bind<IPowerSupplyContentService>().To<PowerSupplyContentService>().InSingletonScope();
            Bind<IVolumeAndFlowContentService>().To<VolumeAndFlowContentService>().InSingletonScope();
            Bind<IPumpCleaningContentService>().To<PumpCleaningContentService>().InSingletonScope();
            Bind<ICascadeContentService>().To<CascadeContentService>().InSingletonScope();
            Bind<IStatusContentService>().To<StatusContentService>().InSingletonScope();
            // The qualified name Shared.Services.ContentService.ApplySetupContentService resolves
            // through the enclosing FenveZa.GuidedSetup namespace. This binds the apply-setup
            // content interface to the shared implementation.
            Bind<IApplySetupContentService>().To<Shared.Services.ContentService.ApplySetupContentService>().InSingletonScope();

            // IoT SolarPump Repositories.
            Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();

            // IoT SolarPump Initializers.
            Bind<IProjectInitializer>().To<ApplicationDefaultSettingsInitializer>().InSingletonScope();

            // IoT SolarPump PageDescriptors.
            Kernel.Bind(x =>
            {
                // The convention scan selects every class in this module's assembly that
                // implements IPageDescriptor and binds it to all of its interfaces, with one
                // singleton per class. A new descriptor class added to this assembly is therefore
                // registered automatically, without an explicit binding line. Since many classes
                // end up bound to IPageDescriptor, Ninject can only resolve that interface as a
                // collection.
                x.FromThisAssembly()
                    .SelectAllClasses()
                    .InheritedFrom<IPageDescriptor>()
                    .BindAllInterfaces()
                    .Configure(b => b.InSingletonScope());
            });
        }

        #endregion
    }
}
