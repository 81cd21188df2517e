/*
 * Registers the F600 set of page view model factories, content services, coordinators, monitors,
 * settings initializers, encoder helpers and settings, nearly all as kernel-wide singletons. Load
 * does nothing unless the implementation value is F600, so the bootstrapper can load this module
 * for every implementation and only the matching one adds bindings. Several interfaces have more
 * than one binding and can only be taken as a collection. A few bindings share one instance across
 * two interfaces.
 */
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Coordinators.ApplySetup.F600;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Factories.Encoder.Model;
using RENLEZA.Aoi.Factories.Encoder.ViewModel;
using RENLEZA.Aoi.Factories.Encoder.ViewModel.F600;
using RENLEZA.Aoi.Factories.PageViewModel;
using RENLEZA.Aoi.Factories.PageViewModel.F600;
using RENLEZA.Aoi.Functions.EncoderSlot;
using RENLEZA.Aoi.Functions.EncoderSlot.F600;
using RENLEZA.Aoi.Functions.NoFlow.F600;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Monitors.ParameterMonitors;
using RENLEZA.Aoi.Monitors.ParameterMonitors.DhcpEnable.F600;
using RENLEZA.Aoi.Monitors.ParameterMonitors.MotorSetup.F600;
using RENLEZA.Aoi.Monitors.ParameterMonitors.PidSetup.F600;
using RENLEZA.Aoi.Monitors.ParameterMonitors.StartStop.F600;
using RENLEZA.Aoi.Monitors.ServiceMonitors;
using RENLEZA.Aoi.Monitors.ServiceMonitors.OptionModules.F600;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services;
using RENLEZA.Aoi.Services.ContentService;
using RENLEZA.Aoi.Services.ContentService.ApplySetup;
using RENLEZA.Aoi.Services.ContentService.Encoder.F600;
using RENLEZA.Aoi.Services.ContentService.F600;
using RENLEZA.Aoi.Services.ContentService.MotorSetup;
using RENLEZA.Aoi.Services.ContentService.MotorSetup.F600;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.Services.ContextHelpService.F600;
using RENLEZA.Aoi.Services.DocumentationService;
using RENLEZA.Aoi.Services.DocumentationService.F600;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveModeService.F600;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.FeedbackService.F600;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.Services.Motor.F600;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Services.OptionModuleService.F600;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.Services.TabNavigationService.F600;
using RENLEZA.Aoi.Services.TabSubTitleService;
using RENLEZA.Aoi.Services.TabSubTitleService.F600;
using RENLEZA.Aoi.Services.TabVisibilityService;
using RENLEZA.Aoi.Services.TabVisibilityService.F600;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.SettingsInitializers;
using RENLEZA.Aoi.SettingsInitializers.HandOffAuto.F600;
using RENLEZA.Aoi.SettingsInitializers.OptionModule.F600;
using RENLEZA.Aoi.SettingsInitializers.PidSetup.F600;
using FenveZa.Common.Devices;
using RENLEZA.Motors;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Modules.Implementations
{
    public sealed class F600Modules :  NinjectModule
    {
        /// <summary>
        /// Decides in Load whether any binding is made.
        /// </summary>
        private readonly Implementation _implementation;

        public F600Modules(Implementation implementation)
        {
            _implementation = implementation;
        }

        public override void Load()
        {
            // For PlcCm the module still loads and is registered by name, just with no bindings,
            // so the bootstrapper's unload-by-name step still finds it on reset.
            if(_implementation == Implementation.F600)
                LoadImp();
        }

        private void LoadImp()
        {
            // ToFactory comes from the factory extension. The kernel generates a proxy that
            // implements the interface and whose methods resolve their return types from the
            // kernel, so no hand-written class is needed. It relies on the FuncModule that the
            // bootstrapper loads into the same kernel, and the proxy itself is a singleton.
            Bind<IPageViewModelAutoFactory>().ToFactory().InSingletonScope();
            Bind<IPageViewModelFactory>().To<PageViewModelFactory>().InSingletonScope();

            Bind<IEncoderViewModelFactory>().To<EncoderViewModelFactory>().InSingletonScope();
            Bind<IEncoderModelFactory>().To<EncoderModelFactory>().InSingletonScope();

            Bind<ITabVisibilityService>().To<TabVisibilityService>().InSingletonScope();
            // No scope is set, so Ninject uses its default transient scope and each request builds
            // a new TabSubTitleServiceF600, unlike the singletons around it.
            Bind<ITabSubTitleService>().To<TabSubTitleServiceF600>();

            // Both interfaces map to one singleton, so code holding either interface sees the same
            // OptionModuleWithSelectionReasonService state.
            Bind<IOptionModuleService, IOptionModuleWithSelectionReasonService>()
                .To<OptionModuleWithSelectionReasonService>()
                .InSingletonScope();

            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            // The generic interface is closed over DriveModes and MotorType, so a request with any
            // other type arguments finds no binding here.
            Bind<IMotorSelectionService<DriveModes, MotorType>>()
                .To<MotorSelectionService>()
                .InSingletonScope();

            Bind<ISlotEncoderService>().To<SlotEncoderService>().InSingletonScope();

            Bind<IFeedbackCoreService>().To<FeedbackCoreService>().InSingletonScope();

            // These content services are likewise created once per kernel and shared by every
            // consumer.
            Bind<IMotorSetupContentService>().To<MotorSetupContentService>().InSingletonScope();
            Bind<IHandOffAutoSetupContentService>().To<HandOffAutoSetupContentService>().InSingletonScope();
            Bind<IPidSetupContentService>().To<PidSetupContentService>().InSingletonScope();
            Bind<IPidThresholdsContentService>().To<PidThresholdsContentService>().InSingletonScope();
            Bind<IStartStopSetupContentService>().To<StartStopSetupContentService>().InSingletonScope();
            Bind<IVolumeAndFlowSetupContentService>().To<VolumeAndFlowSetupContentService>().InSingletonScope();
            Bind<INoFlowSetupContentService>().To<NoFlowSetupContentService>().InSingletonScope();
            Bind<IDryWellSetupContentService>().To<DryWellSetupContentService>().InSingletonScope();
            Bind<IPumpCleanSetupContentService>().To<PumpCleanSetupContentService>().InSingletonScope();
            Bind<ICascadeContentService>().To<CascadeContentService>().InSingletonScope();
            Bind<IMultiLeaderContentService>().To<MultiLeaderContentService>().InSingletonScope();
            Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();

            Bind<IEncoderPageContentService>().To<EncoderPageContentService>().InSingletonScope();
            Bind<IEncoderViewModelContentService>().To<EncoderViewModelContentService>().InSingletonScope();

            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            Bind<IDocumentationService>().To<DocumentationService>().InSingletonScope();

            // Each coordinator below is created once per kernel and shared by all that request it.
            Bind<IPumpingModeCoordinator>().To<PumpingModeCoordinator>().InSingletonScope();
            Bind<ICascadeSetupCoordinator>().To<CascadeSetupCoordinator>().InSingletonScope();
            Bind<IMultiLeaderSetupCoordinator>().To<MultiLeaderSetupCoordinator>().InSingletonScope();

            // Written with full namespaces because no using directive brings in the F600 motor
            // coordinator namespace.
            Bind<RENLEZA.Aoi.Coordinators.Motor.F600.IMotorSetupCoordinator>()
                .To<RENLEZA.Aoi.Coordinators.Motor.F600.MotorSetupCoordinator>()
                .InSingletonScope();

            Bind<IHandOffAutoSetupCoordinator>().To<HandOffAutoSetupCoordinator>().InSingletonScope();
            Bind<IPidSetupCoordinator>().To<PidSetupCoordinator>().InSingletonScope();
            Bind<IPidThresholdsCoordinator>().To<PidThresholdsCoordinator>().InSingletonScope();
            Bind<IStartStopSetupCoordinator>().To<StartStopSetupCoordinator>().InSingletonScope();
            Bind<IVolumeAndFlowSetupCoordinator>().To<VolumeAndFlowSetupCoordinator>().InSingletonScope();
            Bind<INoFlowSetupCoordinator>().To<NoFlowSetupCoordinator>().InSingletonScope();
            Bind<IDryWellSetupCoordinator>().To<DryWellSetupCoordinator>().InSingletonScope();
            Bind<IPumpCleanSetupCoordinator>().To<PumpCleanSetupCoordinator>().InSingletonScope();
            Bind<IApplySetupCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            Bind<IIoParameterContentModelHelper>().To<IoParameterContentModelHelper>().InSingletonScope();

            // Only one service monitor is registered here, so a single-instance request for
            // IServiceMonitor resolves without ambiguity.
            Bind<IServiceMonitor>().To<OptionModuleServiceMonitor>().InSingletonScope();

            Bind<ITabRepository>().To<TabRepositoryF600>().InSingletonScope();
            Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();

            // Three bindings share one interface. Requesting a single ISettingsInitializer throws
            // an ambiguity error, while asking for all of them (an IEnumerable, an array or
            // GetAll) returns one instance of each.
            Bind<ISettingsInitializer>().To<DefaultOptionModuleSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<PidSetupSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<HandOffAutoSettingsInitializer>().InSingletonScope();

            // This follows the same pattern as the initializers: four parameter monitors that
            // resolve only as a collection. Adding a binding here adds one more item to that
            // collection.
            Bind<IParameterMonitor>().To<StartStopParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<PidDisabledParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<DhcpEnableParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<ReferenceClampMonitor>().InSingletonScope();

            // The encoder helper functions are singletons like the rest, so any state they hold is
            // shared by every consumer in the kernel.
            Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();

            Bind<INoFlowFunctions>().To<NoFlowFunctions>().InSingletonScope();

            // The two settings objects are singletons, so every consumer reads and writes the same
            // instance.
            Bind<IUserUnitSetting>().To<UserUnitSetting>().InSingletonScope();
            Bind<IVolumeAndFlowScalingSetting>().To<VolumeAndFlowScalingSetting>().InSingletonScope();
        }
    }
}
