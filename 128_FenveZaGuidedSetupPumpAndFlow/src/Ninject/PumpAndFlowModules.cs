/*
 * Registers the pump-and-flow guided setup with a Ninject kernel by mapping each interface to its
 * concrete class: the view model, configuration, factories, services, content services,
 * coordinators, page descriptors, repositories, initializers, monitors and functions. Almost every
 * binding is a singleton, so one kernel shares a single instance per binding across all consumers.
 * The one choice made at load time is the user-unit implementation, which depends on the firmware
 * version of the device reached through the view passed to the constructor. That device must
 * therefore be available when the kernel loads the module, not only when the module is
 * constructed.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators.Motor;
using FenveZa.GuidedSetup.PumpAndFlow.Factories;
using FenveZa.GuidedSetup.PumpAndFlow.Factories.Encoder.Model;
using FenveZa.GuidedSetup.PumpAndFlow.Factories.Encoder.ViewModel;
using FenveZa.GuidedSetup.PumpAndFlow.Functions.DriveResetService;
using FenveZa.GuidedSetup.PumpAndFlow.Functions.InputOutput;
using FenveZa.GuidedSetup.PumpAndFlow.Functions.NoFlow;
using FenveZa.GuidedSetup.PumpAndFlow.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.PumpAndFlow.Initializers.SettingsInitializers.HandOffAuto;
using FenveZa.GuidedSetup.PumpAndFlow.Initializers.SettingsInitializers.OptionModule;
using FenveZa.GuidedSetup.PumpAndFlow.Initializers.SettingsInitializers.PidSetup;
using FenveZa.GuidedSetup.PumpAndFlow.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.PumpAndFlow.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.PumpAndFlow.Repositories;
using FenveZa.GuidedSetup.PumpAndFlow.Services;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Encoder;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.MotorSetup;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Pid;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContextHelpService;
using FenveZa.GuidedSetup.PumpAndFlow.Services.Motor;
using FenveZa.GuidedSetup.PumpAndFlow.Services.TabTitleService;
using FenveZa.GuidedSetup.PumpAndFlow.Settings;
using FenveZa.GuidedSetup.PumpAndFlow.Settings.UserUnit;
using System;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Coordinators.Motor;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Factories.Encoder.Model;
using FenveZa.GuidedSetup.Shared.Functions.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Monitors.ParameterMonitors;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.Shared.Services.DriveDefaultService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using FenveZa.GuidedSetup.Shared.Services.SlotEncoderService;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.GuidedSetup.Shared.Settings;
using FenveZa.GuidedSetup.Shared.Settings.UserUnit;
using RENLEZA.Motors;
using Ninject.Extensions.Conventions;
using Ninject.Extensions.Factory;
using Ninject.Extensions.NamedScope;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.PumpAndFlow.Ninject
{
    /// <summary>
    /// Sealed module that holds only the connect view. All registration happens in Load, which the
    /// kernel calls once this module is added to it.
    /// </summary>
    public sealed class PumpAndFlowModules : NinjectModule
    {
        /// <summary>
        /// Kept only so that Load can read the connected device's version later, because Load runs
        /// after construction.
        /// </summary>
        private readonly IConnectView _connectView;

        public PumpAndFlowModules(IConnectView connectView)
        {
            // No null check here, so a null view only fails when Load reaches the version
            // comparison near its end.
            _connectView = connectView;
        }

        /// <summary>
        /// TabTitleService is the only binding here in parent scope rather than singleton scope.
        /// Each object that receives it gets its own instance, and that instance is disposed
        /// together with the object. Every other registration here is shared kernel-wide.
        /// </summary>
        public override void Load()
        {
            // Bind all View Models
            Bind<PumpAndFlowViewModel>().To<PumpAndFlowViewModel>().InSingletonScope();

            // Bind configuration
            Bind<IPumpConfiguration, ISettingsProviderImportExport>().To<PumpConfiguration>()
                .InSingletonScope();

            // Bind factories
            Bind<IEncoderViewModelFactory>().To<EncoderViewModelFactory>().InSingletonScope();
            // The encoder model factory and the user-unit selection model factory below are
            // stateless from the kernel's view. They are singletons, so every view model factory
            // and coordinator receives the same factory object.
            Bind<IEncoderModelFactory>().To<EncoderModelFactory>().InSingletonScope();
            Bind<IUserUnitSelectionModelFactory>().To<UserUnitSelectionModelFactory>().InSingletonScope();
            // ToFactory has the factory extension generate an implementation of this interface at
            // runtime, so no concrete class exists for it. Each method on the interface asks the
            // kernel for the object it returns.
            Bind<IOptionModuleSelectorModelAutoFactory>().ToFactory().InSingletonScope();

            // bind services.
            Bind<ITabTitleService>().To<TabTitleService>().InParentScope();
            // Binding both interfaces in one statement with singleton scope gives them one shared
            // instance. A consumer of IOptionModuleService therefore sees the same state as a
            // consumer of the selection-reason interface.
            Bind<IOptionModuleService, IOptionModuleWithSelectionReasonService>()
                .To<OptionModuleWithSelectionReasonService>().InSingletonScope();
            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            Bind<IDriveDefaultService>().To<DriveDefaultService>().InSingletonScope();
            // The service is registered under the closed generic type with DriveModes and
            // MotorType. A request for the interface with any other type arguments will not match
            // this binding.
            Bind<IMotorSelectionService<DriveModes, MotorType>>().To<MotorSelectionService>().InSingletonScope();
            Bind<ISlotEncoderService>().To<SlotEncoderService>().InSingletonScope();
            Bind<IFeedbackCoreService>().To<FeedbackCoreService>().InSingletonScope();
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

            // Bind coordinators.
            Bind<IPumpingModeCoordinator>().To<PumpingModeCoordinator>().InSingletonScope();
            // Coordinators are singletons like the content services they consume, so one
            // coordinator per setup area lives for the whole kernel.
            Bind<IMotorSetupCoordinator>().To<MotorSetupCoordinator>().InSingletonScope();
            Bind<IMotorThermalProtectionSetupCoordinator>().To<MotorThermalProtectionSetupCoordinator>()
                .InSingletonScope();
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
            // The apply-setup coordinator is registered like every other coordinator. Its content
            // service is bound earlier alongside the other content services.
            Bind<IApplySetupCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            // Convention scan: every class in this assembly that inherits IPageDescriptor is bound
            // to all of its interfaces as a singleton. Adding a new page descriptor class is
            // enough to register it, with no explicit Bind line needed.
            Kernel.Bind(x => x.FromThisAssembly()
                .SelectAllClasses().InheritedFrom<IPageDescriptor>().BindAllInterfaces()
                .Configure(b => b.InSingletonScope()));

            // Helper shared by the input/output content code, registered apart from the services
            // and content services above.
            Bind<IIoParameterContentModelHelper>().To<IoParameterContentModelHelper>().InSingletonScope();

            // Bind monitors
            Bind<IServiceMonitor>().To<OptionModuleServiceMonitor>().InSingletonScope();

            // Bind repository
            Bind<IContentRepository>().To<ContentRepository>().InSingletonScope();
            // The content, data and user-unit data repositories are each single instances, so data
            // written through one consumer is visible to all others.
            Bind<IDataRepository>().To<DataRepository>().InSingletonScope();

            // The user-unit data repository is bound as a singleton, separate from the user-unit
            // setting bindings chosen by version further down.
            Bind<IUserUnitDataRepository>().To<UserUnitDataRepository>().InSingletonScope();

            // Bind Initializers
            Bind<IProjectInitializer>().To<AnalogInputOutputProjectInitializer>().InSingletonScope();
            // IProjectInitializer has two bindings. Injecting it as a collection yields both the
            // analog input/output initializer and the PID default-unit initializer.
            Bind<IProjectInitializer>().To<PidDefaultUnitProjectInitializer>().InSingletonScope();

            // ISettingsInitializer likewise has three implementations: option module, PID setup
            // and hand-off-auto. They are delivered together when resolved as a collection.
            Bind<ISettingsInitializer>().To<OptionModuleSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<PidSetupSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<HandOffAutoSettingsInitializer>().InSingletonScope();

            // Monitors
            Bind<IParameterMonitor>().To<StartStopParameterMonitor>().InSingletonScope();
            // IParameterMonitor collects four monitors: start/stop, PID disabled, DHCP enable and
            // reference clamp. Removing a line here drops that monitor from any collection
            // injection.
            Bind<IParameterMonitor>().To<PidDisabledParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<DhcpEnableParameterMonitor>().InSingletonScope();
            Bind<IParameterMonitor>().To<ReferenceClampMonitor>().InSingletonScope();

            // Functions
            Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();
            // The functions classes are singletons too, so each consumer shares one instance of
            // the encoder model, encoder helper, no-flow and input/output functions.
            Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();
            Bind<INoFlowFunctions>().To<NoFlowFunctions>().InSingletonScope();
            // The input/output functions interface is bound to SIIOFunctions.
            Bind<IInputOutputFunctions>().To<SIIOFunctions>().InSingletonScope();

            if (_connectView.Device.Version.Value >= new Devices.Implementation.Version("37.02.00.00", 37020000).Value)
            {
                // Binds user Unit Ranges
                Bind<IUserUnitSetting, IUserUnitParameter, IUserUnitAccuracy>().To<UserUnitSettingParameterWithAccuracy>().InSingletonScope();
            }
            else
            {
                // Binds user Unit Ranges
                Bind<IUserUnitSetting>().To<UserUnitSetting>().InSingletonScope();
                // On older firmware the parameter and accuracy interfaces share one NullUserUnit
                // singleton. Consumers of those interfaces still resolve, while IUserUnitSetting
                // gets its own class.
                Bind<IUserUnitParameter, IUserUnitAccuracy>().To<NullUserUnit>().InSingletonScope();
            }

            // This scaling setting is bound regardless of the firmware branch above.
            Bind<IVolumeAndFlowScalingSetting>().To<VolumeAndFlowScalingSetting>().InSingletonScope();
        }
    }
}
