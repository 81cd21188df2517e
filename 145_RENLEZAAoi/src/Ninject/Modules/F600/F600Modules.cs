/*
 * Registers the F600 dependency graph with Ninject: view model, pump configuration, factories,
 * services, content services, coordinators, repositories, initializers, monitors and helper
 * functions. Load binds these only when the module was constructed with Implementation.F600, so
 * any other value makes it a no-op. Every binding except ITabTitleService is a singleton, so each
 * interface resolves to one shared instance for the kernel's lifetime. The connected device's
 * version is read during Load and chooses the user unit bindings, so the connection view must
 * already carry a device when the kernel is built.
 */
using System;
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Coordinators.ApplySetup.F600;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Coordinators.HandOffAuto;
using RENLEZA.Aoi.Coordinators.HandOffAuto.F600;
using RENLEZA.Aoi.Coordinators.Motor;
using RENLEZA.Aoi.Coordinators.Motor.F600;
using RENLEZA.Aoi.Coordinators.Pid;
using RENLEZA.Aoi.Coordinators.Pid.F600;
using RENLEZA.Aoi.Coordinators.PumpingMode.F600;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Factories.Encoder.Model;
using RENLEZA.Aoi.Factories.Encoder.ViewModel;
using RENLEZA.Aoi.Factories.Encoder.ViewModel.F600;
using RENLEZA.Aoi.Factories.PageViewModel;
using RENLEZA.Aoi.Factories.PageViewModel.F600;
using RENLEZA.Aoi.Functions.DriveResetService;
using RENLEZA.Aoi.Functions.DriveResetService.F600;
using RENLEZA.Aoi.Functions.EncoderSlot;
using RENLEZA.Aoi.Functions.EncoderSlot.Default;
using RENLEZA.Aoi.Functions.InputOutput;
using RENLEZA.Aoi.Functions.InputOutput.F600;
using RENLEZA.Aoi.Functions.NoFlow;
using RENLEZA.Aoi.Functions.NoFlow.F600;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.GuidedSetup.F600;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Initializers.ProjectInitializers;
using RENLEZA.Aoi.Initializers.ProjectInitializers.F600.AnalogIO;
using RENLEZA.Aoi.Initializers.ProjectInitializers.F600.PID;
using RENLEZA.Aoi.Initializers.SettingsInitializers;
using RENLEZA.Aoi.Initializers.SettingsInitializers.HandOffAuto.F600;
using RENLEZA.Aoi.Initializers.SettingsInitializers.OptionModule.F600;
using RENLEZA.Aoi.Initializers.SettingsInitializers.PidSetup.F600;
using RENLEZA.Aoi.Monitors.ParameterMonitors;
using RENLEZA.Aoi.Monitors.ParameterMonitors.DhcpEnable.F600;
using RENLEZA.Aoi.Monitors.ParameterMonitors.MotorSetup.F600;
using RENLEZA.Aoi.Monitors.ParameterMonitors.PidSetup.F600;
using RENLEZA.Aoi.Monitors.ParameterMonitors.StartStop.F600;
using RENLEZA.Aoi.Monitors.ServiceMonitors;
using RENLEZA.Aoi.Monitors.ServiceMonitors.OptionModules.F600;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.ContentService.ApplySetup;
using RENLEZA.Aoi.Services.ContentService.Encoder.F600;
using RENLEZA.Aoi.Services.ContentService.F600;
using RENLEZA.Aoi.Services.ContentService.HandOffAuto.F600;
using RENLEZA.Aoi.Services.ContentService.MotorSetup.F600;
using RENLEZA.Aoi.Services.ContentService.Pid.F600;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.Services.ContextHelpService.F600;
using RENLEZA.Aoi.Services.DocumentationService;
using RENLEZA.Aoi.Services.DocumentationService.Default;
using RENLEZA.Aoi.Services.DriveDefaultService;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveModeService.Default;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.FeedbackService.Default;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.Services.Motor.F600;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Services.OptionModuleService.WithReason;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.Services.TabNavigationService.F600;
using RENLEZA.Aoi.Services.TabTitleService;
using RENLEZA.Aoi.Services.TabTitleService.F600;
using RENLEZA.Aoi.Services.TabVisibilityService;
using RENLEZA.Aoi.Services.TabVisibilityService.F600;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.Settings.UserUnit;
using RENLEZA.Motors;
using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using Version = FenveZa.Devices.Implementation.Version; 

namespace RENLEZA.Aoi.Ninject.Modules.F600
{
    public sealed class F600Modules : NinjectModule
    {
        /// <summary>
        /// Load compares this with Implementation.F600; any other value leaves the module empty.
        /// </summary>
        private readonly Implementation _implementation;
        /// <summary>
        /// Held only for LoadImp's device version check. The F600 bootstrapper passes the same view
        /// it has already checked for null.
        /// </summary>
        private readonly IConnectView _connectView;

        /// <summary>
        /// Only stores its arguments; all binding happens later, when the kernel loads the module
        /// and calls Load.
        /// </summary>
        public F600Modules(Implementation implementation, IConnectView connectView)
        {
            _implementation = implementation;
            _connectView = connectView;
        }

        public override void Load()
        {
            if (_implementation == Implementation.F600)
            {
                LoadImp();
            }
        }

        private void LoadImp()
        {
            // Self-binding in singleton scope, so every request for F600ViewModel returns the same
            // instance.
            Bind<F600ViewModel>().To<F600ViewModel>().InSingletonScope();

            // One binding serving two interfaces. In singleton scope, IPumpConfiguration and
            // ISettingsProviderImportExport therefore resolve to the same PumpConfiguration
            // object.
            Bind<IPumpConfiguration, ISettingsProviderImportExport>().To<PumpConfiguration>().InSingletonScope();

            // ToFactory from the factory extension generates an implementation of this interface
            // at runtime whose methods resolve their results from the kernel; no hand-written
            // class backs it.
            Bind<IPageViewModelAutoFactory>().ToFactory().InSingletonScope();
            Bind<IPageViewModelFactory>().To<PageViewModelFactory>().InSingletonScope();

            Bind<IEncoderViewModelFactory>().To<EncoderViewModelFactory>().InSingletonScope();
            Bind<IEncoderModelFactory>().To<EncoderModelFactory>().InSingletonScope();

            Bind<IUserUnitSelectionModelFactory>().To<UserUnitSelectionModelFactory>().InSingletonScope();

            //F600
            Bind<ITabVisibilityService>().To<TabVisibilityService>().InSingletonScope();

            // The only binding here without InSingletonScope, so it uses Ninject's default
            // transient scope and each resolution creates a new TabTitleServiceF600.
            Bind<ITabTitleService>().To<TabTitleServiceF600>();

            // A single instance answers both option module interfaces, so anything held by it is
            // shared between consumers of either one.
            Bind<IOptionModuleService, IOptionModuleWithSelectionReasonService>().To<OptionModuleWithSelectionReasonService>().InSingletonScope();
            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            Bind<IDriveDefaultService>().To<DriveDefaultService>().InSingletonScope();
            // Closed generic service: only a request for exactly
            // IMotorSelectionService<DriveModes, MotorType> matches this binding.
            Bind<IMotorSelectionService<DriveModes, MotorType>>().To<MotorSelectionService>().InSingletonScope();

            Bind<ISlotEncoderService>().To<SlotEncoderService>().InSingletonScope();

            Bind<IFeedbackCoreService>().To<FeedbackCoreService>().InSingletonScope();

            // Per-page content services, each a singleton, so every consumer of one interface
            // shares its instance.
            Bind<IMotorSetupContentService>().To<MotorSetupContentService>().InSingletonScope();
            Bind<IHandOffAutoSetupContentService>().To<HandOffAutoSetupContentService>().InSingletonScope();
            Bind<IPidSetupContentService>().To<PidSetupContentService>().InSingletonScope();

            Bind<IPidThresholdsContentService>().To<PidThresholdsContentService>().InSingletonScope();
            Bind<IStartStopSetupContentService>().To<StartStopSetupContentService>().InSingletonScope();
            Bind<IVolumeAndFlowSetupContentService>().To<VolumeAndFlowSetupContentService>().InSingletonScope();
            Bind<INoFlowSetupContentService>().To<NoFlowSetupContentService>().InSingletonScope();
            Bind<IDryWellSetupContentService>().To<DryWellSetupContentService>().InSingletonScope();
            Bind<IFlowCompensationContentService>().To<FlowCompensationContentService>().InSingletonScope();

            Bind<IPumpCleanSetupContentService>().To<PumpCleanSetupContentService>().InSingletonScope();
            Bind<ICascadeContentService>().To<CascadeContentService>().InSingletonScope();
            Bind<IMultiLeaderContentService>().To<MultiLeaderContentService>().InSingletonScope();

            Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();

            Bind<IEncoderPageContentService>().To<EncoderPageContentService>().InSingletonScope();
            Bind<IEncoderViewModelContentService>().To<EncoderViewModelContentService>().InSingletonScope();

            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            Bind<IDocumentationService>().To<DocumentationService>().InSingletonScope();

            Bind<IPumpingModeCoordinator>().To<PumpingModeCoordinator>().InSingletonScope();

            // Coordinators for each setup area, all singletons like the content services above.
            Bind<IMotorSetupCoordinator>().To<MotorSetupCoordinator>().InSingletonScope();
            Bind<IMotorThermalProtectionSetupCoordinator>().To<MotorThermalProtectionSetupCoordinator>().InSingletonScope();
            Bind<IHandOffAutoSetupCoordinator>().To<HandOffAutoSetupCoordinator>().InSingletonScope();
            Bind<IPidSetupCoordinator>().To<PidSetupCoordinator>().InSingletonScope();

            Bind<IPidThresholdsCoordinator>().To<PidThresholdsCoordinator>().InSingletonScope();
            Bind<IStartStopSetupCoordinator>().To<StartStopSetupCoordinator>().InSingletonScope();
            Bind<IVolumeAndFlowSetupCoordinator>().To<VolumeAndFlowSetupCoordinator>().InSingletonScope();
            Bind<INoFlowSetupCoordinator>().To<NoFlowSetupCoordinator>().InSingletonScope();
            Bind<IDryWellSetupCoordinator>().To<DryWellSetupCoordinator>().InSingletonScope();
            Bind<IFlowCompensationCoordinator>().To<FlowCompensationCoordinator>().InSingletonScope();

            Bind<IPumpCleanSetupCoordinator>().To<PumpCleanSetupCoordinator>().InSingletonScope();
            Bind<ICascadeSetupCoordinator>().To<CascadeSetupCoordinator>().InSingletonScope();
            Bind<IMultiLeaderSetupCoordinator>().To<MultiLeaderSetupCoordinator>().InSingletonScope();

            Bind<IApplySetupCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            Bind<IIoParameterContentModelHelper>().To<IoParameterContentModelHelper>().InSingletonScope();

            // Only one IServiceMonitor is bound here, so a single-instance request for it resolves
            // without ambiguity.
            Bind<IServiceMonitor>().To<OptionModuleServiceMonitor>().InSingletonScope();

            Bind<ITabRepository>().To<TabRepositoryF600>().InSingletonScope();
            Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();

            // Two bindings to the same interface. Requesting a single IProjectInitializer would
            // find two matches and throw an ActivationException, while GetAll or an injected
            // IEnumerable<IProjectInitializer> yields both singletons.
            Bind<IProjectInitializer>().To<AnalogInputOutputProjectInitializer>().InSingletonScope();
            Bind<IProjectInitializer>().To<PidDefaultUnitProjectInitializer>().InSingletonScope();

            // Three settings initializers registered the same way, so they can only be resolved
            // together as a collection, not as a single instance.
            Bind<ISettingsInitializer>().To<OptionModuleSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<PidSetupSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<HandOffAutoSettingsInitializer>().InSingletonScope();

            // Four parameter monitors, again resolvable only as a collection.
            Bind<IParameterMonitor>().To<StartStopParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<PidDisabledParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<DhcpEnableParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<ReferenceClampMonitor>().InSingletonScope();

            Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();
            Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();
            Bind<INoFlowFunctions>().To<NoFlowFunctions>().InSingletonScope();
            Bind<IInputOutputFunctions>().To<SIIOFunctions>().InSingletonScope();

            // Threshold for the user unit bindings; the comparison below uses only its numeric
            // Value, 37020000.
            Version version37 = new Version("37.02.00.00", 37020000);
            // Evaluated once, while the module loads, so a device connected later does not change
            // the choice. For example, a device whose Value is 37020000 or higher takes the first
            // branch, and one at 37010000 takes the second.
            if (_connectView.Device.Version.Value >= version37.Value)
            {
                // One UserUnitSettingParameterWithAccuracy singleton serves the setting, parameter
                // and accuracy interfaces alike.
                Bind<IUserUnitSetting, IUserUnitParameter, IUserUnitAccuracy>().To<UserUnitSettingParameterWithAccuracy>().InSingletonScope();
            }
            else
            {
                // On older devices the roles are split. UserUnitSetting serves only the setting.
                Bind<IUserUnitSetting>().To<UserUnitSetting>().InSingletonScope();
                // Parameter and accuracy requests share one NullUserUnit, so those interfaces
                // still resolve on older devices.
                Bind<IUserUnitParameter, IUserUnitAccuracy>().To<NullUserUnit>().InSingletonScope();
            }
            // Bound after the version branch, so it is registered whatever the device version.
            Bind<IVolumeAndFlowScalingSetting>().To<VolumeAndFlowScalingSetting>().InSingletonScope();
        }
    }
}
