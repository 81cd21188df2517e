/*
 * Registers the H300 guided-setup object graph with a Ninject kernel: its view model, pump
 * configuration, page view model factories, services, coordinators, helpers, repositories and
 * functions. Registration happens only when the module was built for the H300 implementation;
 * otherwise loading it adds no bindings. Almost every binding uses singleton scope, so each
 * dependent that the kernel resolves gets the same shared instance of a service, coordinator or
 * repository. The exception is the tab title service, which has no scope.
 */
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Configuration.H300;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Coordinators.ApplySetup.H300;
using RENLEZA.Aoi.Coordinators.H300;
using RENLEZA.Aoi.Coordinators.HandOffAuto.H300;
using RENLEZA.Aoi.Coordinators.Motor;
using RENLEZA.Aoi.Coordinators.Motor.H300;
using RENLEZA.Aoi.Coordinators.Pid.H300;
using RENLEZA.Aoi.Coordinators.PumpingMode.H300;
using RENLEZA.Aoi.Factories.PageViewModel;
using RENLEZA.Aoi.Factories.PageViewModel.H300;
using RENLEZA.Aoi.Functions.DriveResetService;
using RENLEZA.Aoi.Functions.DriveResetService.H300;
using RENLEZA.Aoi.Functions.EncoderSlot;
using RENLEZA.Aoi.Functions.EncoderSlot.Default;
using RENLEZA.Aoi.Functions.HandOffAuto;
using RENLEZA.Aoi.Functions.HandOffAuto.H300;
using RENLEZA.Aoi.GuidedSetup.H300;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Initializers.SettingsInitializers;
using RENLEZA.Aoi.Initializers.SettingsInitializers.HandOffAuto.H300;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.ContentService.ApplySetup;
using RENLEZA.Aoi.Services.ContentService.H300;
using RENLEZA.Aoi.Services.ContentService.HandOffAuto.H300;
using RENLEZA.Aoi.Services.ContentService.MotorSetup.H300;
using RENLEZA.Aoi.Services.ContentService.Pid.H300;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.Services.ContextHelpService.H300;
using RENLEZA.Aoi.Services.DocumentationService;
using RENLEZA.Aoi.Services.DocumentationService.Default;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveModeService.Default;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.FeedbackService.Default;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.Services.Motor.H300;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Services.OptionModuleService.WithReason;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.Services.TabNavigationService.H300;
using RENLEZA.Aoi.Services.TabTitleService;
using RENLEZA.Aoi.Services.TabTitleService.H300;
using RENLEZA.Aoi.Services.TabVisibilityService;
using RENLEZA.Aoi.Services.TabVisibilityService.H300;
using RENLEZA.Motors;
using FenveZa.Common.Devices;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Modules.H300
{
    /// <summary>
    /// Ninject calls Load when this module is added to a kernel. The constructor argument decides
    /// whether that call registers anything.
    /// </summary>
    public sealed class H300Modules : NinjectModule
    {
        /// <summary>
        /// The implementation selected at construction. Load compares it against
        /// GuidedSetup.Implementation.H300 to decide whether to bind.
        /// </summary>
        private readonly GuidedSetup.Implementation _implementation;

        public H300Modules(GuidedSetup.Implementation implementation)
        {
            _implementation = implementation;
        }

        /// <summary>
        /// If the implementation is not H300, Load returns without binding, so the same module list
        /// can be loaded for every implementation and only the matching one registers types.
        /// </summary>
        public override void Load()
        {
            if (_implementation == GuidedSetup.Implementation.H300)
            {
                LoadImp();
            }
        }

        private void LoadImp()
        {
            // Bind Core
            Bind<H300ViewModel>().To<H300ViewModel>().InSingletonScope();

            // Configuration files
            Bind<IPumpConfiguration, ISettingsProviderImportExport>().To<PumpConfiguration>().InSingletonScope();

            // PageViewModel
            Bind<IPageViewModelAutoFactory>().ToFactory().InSingletonScope();
            // IPageViewModelAutoFactory, bound just above with ToFactory, has no hand-written
            // class. Ninject.Extensions.Factory generates a proxy for it that creates page view
            // models through the kernel. PageViewModelFactory is the concrete factory bound here
            // as a separate singleton.
            Bind<IPageViewModelFactory>().To<PageViewModelFactory>().InSingletonScope();

            // Services
            Bind<ITabVisibilityService>().To<TabVisibilityService>().InSingletonScope();
            // With no scope given, Ninject's default transient scope applies. Each resolution of
            // ITabTitleService builds a new TabTitleServiceH300 instead of sharing one.
            Bind<ITabTitleService>().To<TabTitleServiceH300>();
            // As with the pump configuration, both option-module interfaces map to a single shared
            // OptionModuleWithSelectionReasonService instance.
            Bind<IOptionModuleService, IOptionModuleWithSelectionReasonService>().To<OptionModuleWithSelectionReasonService>().InSingletonScope();
            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            // The generic interface is closed over DriveModes and MotorType. Only requests for
            // exactly IMotorSelectionService<DriveModes, MotorType> resolve to
            // MotorSelectionService.
            Bind<IMotorSelectionService<DriveModes, MotorType>>().To<MotorSelectionService>().InSingletonScope();
            Bind<ISlotEncoderService>().To<SlotEncoderService>().InSingletonScope();
            Bind<IFeedbackCoreService>().To<FeedbackCoreService>().InSingletonScope();
            Bind<IMotorSetupContentService>().To<MotorSetupContentService>().InSingletonScope();
            Bind<IHandOffAutoSetupContentService>().To<HandOffAutoSetupContentService>().InSingletonScope();
            Bind<IPidSetupContentService>().To<PidSetupContentService>().InSingletonScope();
            Bind<IBacNetContentService>().To<BacNetContentService>().InSingletonScope();
            Bind<IFireModeContentService>().To<FireModeContentService>().InSingletonScope();
            Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();
            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            Bind<IDocumentationService>().To<DocumentationService>().InSingletonScope();

            // Coordinators
            Bind<IPumpingModeCoordinator>().To<PumpingModeCoordinator>().InSingletonScope();
            // Each coordinator is a singleton, so every view model that receives the same
            // coordinator interface shares its state for the lifetime of the kernel.
            Bind<IMotorSetupCoordinator>().To<MotorSetupCoordinator>().InSingletonScope();
            Bind<IHandOffAutoSetupCoordinator>().To<HandOffAutoSetupCoordinator>().InSingletonScope();
            Bind<IPidSetupCoordinator>().To<PidSetupCoordinator>().InSingletonScope();
            Bind<IBacNetSetupCoordinator>().To<BacNetSetupCoordinator>().InSingletonScope();
            Bind<IFireModeCoordinator>().To<FireModeCoordinator>().InSingletonScope();
            Bind<IApplySetupCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            // Helpers
            Bind<IIoParameterContentModelHelper>().To<IoParameterContentModelHelper>().InSingletonScope();

            // Repositories
            Bind<ITabRepository>().To<TabRepositoryH300>().InSingletonScope();
            Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();
            // ISettingsInitializer has one binding in this module, and it maps to the
            // hand-off-auto initializer.
            Bind<ISettingsInitializer>().To<HandOffAutoSettingsInitializer>().InSingletonScope();

            // Functions
            Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();
            // The encoder and hand-off-auto function classes come from the Default and H300
            // namespaces imported above. Like the rest, each resolves as one shared instance per
            // kernel.
            Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();
            Bind<IHandOffAutoFunctions>().To<HandOffAutoFunctions>().InSingletonScope();
        }
    }
}
