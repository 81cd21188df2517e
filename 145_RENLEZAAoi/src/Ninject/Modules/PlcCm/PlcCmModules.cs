/*
 * Registers the PlcCm set of Ninject bindings. When constructed with Implementation.PlcCm, Load
 * maps the application's view-model, factory, service, unit-setting, coordinator and initializer
 * interfaces to concrete classes; for any other implementation value it adds nothing. Every
 * binding except the tab-title service is a singleton, so all consumers resolving one of these
 * interfaces from the kernel share one instance. ISettingsInitializer and IProjectInitializer are
 * bound several times, so they are resolved as collections rather than singly.
 * PlcCmModulesToRebind resolves the IAxisConfiguration bound here while it loads, so this module
 * has to be loaded first.
 */
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Coordinators.ApplySetup.PlcCm;
using RENLEZA.Aoi.Coordinators.Motor.PlcCm;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Factories.Controls.AutoConfigurationControl.ViewModel;
using RENLEZA.Aoi.Factories.Controls.HomingFreezeConfigurationControl.ViewModel;
using RENLEZA.Aoi.Factories.Encoder.Model;
using RENLEZA.Aoi.Factories.Encoder.ViewModel.PlcCm;
using RENLEZA.Aoi.Factories.PageViewModel;
using RENLEZA.Aoi.Factories.PageViewModel.PlcCm;
using RENLEZA.Aoi.Functions.DriveResetService;
using RENLEZA.Aoi.Functions.DriveResetService.PlcCm;
using RENLEZA.Aoi.Functions.EncoderSlot;
using RENLEZA.Aoi.Functions.EncoderSlot.PlcCm;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.GuidedSetup.PlcCm;
using RENLEZA.Aoi.Initializers.ProjectInitializers;
using RENLEZA.Aoi.Initializers.ProjectInitializers.MotorControl.PlcCm;
using RENLEZA.Aoi.Initializers.ProjectInitializers.PlcCM.BrakeControl;
using RENLEZA.Aoi.Initializers.SettingsInitializers;
using RENLEZA.Aoi.Initializers.SettingsInitializers.AutomaticEthernetModuleSelection.PlcCm;
using RENLEZA.Aoi.Initializers.SettingsInitializers.BrakeControl.PlcCm;
using RENLEZA.Aoi.Initializers.SettingsInitializers.ControlType.PlcCm;
using RENLEZA.Aoi.Initializers.SettingsInitializers.ID30X.PlcCm;
using RENLEZA.Aoi.Initializers.SettingsInitializers.MachineType.PlcCm;
using RENLEZA.Aoi.Initializers.SettingsInitializers.PlcCommunicationDevice.PlcCm;
using RENLEZA.Aoi.Initializers.SettingsInitializers.Units.PlcCm;
using RENLEZA.Aoi.Monitors.ServiceMonitors;
using RENLEZA.Aoi.Monitors.ServiceMonitors.OptionModules.PlcCm;
using RENLEZA.Aoi.Services;
using RENLEZA.Aoi.Services.ContentService.ApplySetup;
using RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm;
using RENLEZA.Aoi.Services.ContentService.Rtmoe.PlcCm;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.Services.ContextHelpService.PlcCm;
using RENLEZA.Aoi.Services.DocumentationService;
using RENLEZA.Aoi.Services.DocumentationService.PlcCm;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveModeService.PlcCm;
using RENLEZA.Aoi.Services.DriveResetService;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.FeedbackService.PlcCm;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Aoi.Services.Motor.PlcCm;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.Services.SlotEncoderService.PlcCm;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.Services.TabNavigationService.PlcCm;
using RENLEZA.Aoi.Services.TabTitleService;
using RENLEZA.Aoi.Services.TabTitleService.PlcCm;
using RENLEZA.Aoi.Services.TabVisibilityService;
using RENLEZA.Aoi.Services.TabVisibilityService.PlcCm;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.Settings.MachineTypes;
using FenveZa.Common.Devices;
using RENLEZA.Motors;
using Ninject.Extensions.Factory;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Modules.PlcCm
{
    /// <summary>
    /// Gated by the Implementation value passed in, so this module can be handed to the kernel
    /// whichever implementation is active and only contributes bindings for PlcCm.
    /// </summary>
    public sealed class PlcCmModules : NinjectModule
    {
        /// <summary>
        /// Set once at construction and checked once, when Ninject calls Load.
        /// </summary>
        private readonly Implementation _implementation;

        public PlcCmModules(Implementation implementation)
        {
            _implementation = implementation;
        }

        /// <summary>
        /// Ninject calls Load when the module is loaded into a kernel. For any value other than
        /// Implementation.PlcCm the module registers nothing, and the interfaces below are left to
        /// whatever other modules bind them.
        /// </summary>
        public override void Load()
        {
            if (_implementation == Implementation.PlcCm)
            {
                LoadImp();
            }
        }

        private void LoadImp()
        {
            // Self-binding the concrete class in singleton scope gives every class that asks for
            // PlcCmViewModel the same instance.
            Bind<PlcCmViewModel>().To<PlcCmViewModel>().InSingletonScope();

            // A single binding serves both interfaces. In singleton scope, the configuration read
            // through IAxisConfiguration and the one imported or exported through
            // ISettingsProviderImportExport are therefore the same AxisConfiguration object.
            Bind<IAxisConfiguration, ISettingsProviderImportExport>().To<AxisConfiguration>().InSingletonScope();

            Bind<IMachineTypeUnitSettingFactory>().To<MachineTypeUnitSettingFactory>().InSingletonScope();
            // ToFactory from Ninject.Extensions.Factory generates the implementation of
            // IPageViewModelAutoFactory at runtime, as a proxy whose methods resolve their return
            // types from the kernel. No concrete class exists for this interface.
            Bind<IPageViewModelAutoFactory>().ToFactory().InSingletonScope();

            Bind<IPageViewModelFactory>().To<PageViewModelFactory>().InSingletonScope();
            Bind<IEncoderViewModelFactory>().To<EncoderViewModelFactory>().InSingletonScope();
            Bind<IEncoderWithAmcModelFactory>().To<EncoderWithAmcModelFactory>().InSingletonScope();
            Bind<IAutoConfigurationControlViewModelFactory>().To<AutoConfigurationControlViewModelFactory>().InSingletonScope();

            Bind<IGearboxDataControlViewModelFactory>().To<GearboxDataControlViewModelFactory>().InSingletonScope();


            Bind<IHomingFreezeConfigurationControlViewModelFactory>()
                .To<HomingFreezeConfigurationControlViewModelFactory>().InSingletonScope();

            Bind<ITabVisibilityService>().To<TabVisibilityService>().InSingletonScope();
            // No scope is given, so Ninject's default transient scope applies and each request
            // creates a new TabTitleServicePlcCm, unlike the singletons around it.
            Bind<ITabTitleService>().To<TabTitleServicePlcCm>();
            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();
            Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            // Consumers of either slot-encoder interface receive the same
            // SlotEncoderWithAmcService instance.
            Bind<ISlotEncoderWithAmcService, ISlotEncoderService>().To<SlotEncoderWithAmcService>().InSingletonScope();
            Bind<IFeedbackCoreService>().To<FeedbackCoreService>().InSingletonScope();
            Bind<IRtmoeService>().To<RtmoeService>().InSingletonScope();
            // Closed generic binding: only a request for IMotorSelectionService with exactly
            // DriveModes and MotorType as type arguments resolves to MotorSelectionService.
            Bind<IMotorSelectionService<DriveModes, MotorType>>().To<MotorSelectionService>().InSingletonScope();
            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();
            Bind<IDocumentationService>().To<DocumentationService>().InSingletonScope();
            Bind<IUnitsService>().To<UnitsService>().InSingletonScope();
            Bind<IEncoderPageContentService>().To<EncoderPageContentService>().InSingletonScope();
            Bind<IEncoderViewModelContentService>().To<EncoderViewModelContentService>().InSingletonScope();
            Bind<IServiceMonitor>().To<OptionModuleServiceMonitor>().InSingletonScope();
            Bind<ITabRepository>().To<TabRepositoryPlcCm>().InSingletonScope();
            // Each unit-setting interface gets its own singleton, so two different interfaces
            // never share an instance even if their classes are related.
            Bind<ISystemUnitSetting>().To<SystemUnitSetting>().InSingletonScope();
            Bind<IBallScrewLinearSlideMachineTypeUnitSetting>().To<BallScrewLinearSlideMachineTypeUnitSetting>()
                .InSingletonScope();
            Bind<IBeltAndPulleyMachineTypeUnitSetting>().To<BeltAndPulleyMachineTypeUnitSetting>()
                .InSingletonScope();
            Bind<IConveyorMachineTypeUnitSetting>().To<ConveyorMachineTypeUnitSetting>()
                .InSingletonScope();
            Bind<IRackAndPinionMachineTypeUnitSetting>().To<RackAndPinionMachineTypeUnitSetting>()
                .InSingletonScope();
            Bind<IStandardGearboxRatioMachineTypeUnitSetting>().To<StandardGearboxRatioMachineTypeUnitSetting>()
                .InSingletonScope();
            Bind<IWormDriveMachineTypeUnitSetting>().To<WormDriveMachineTypeUnitSetting>()
                .InSingletonScope();
            Bind<INoMachineTypeUnitSetting>().To<NoMachineTypeUnitSetting>().InSingletonScope();
            Bind<INoSelectionTypeUnitSetting>().To<NoSelectionTypeUnitSetting>().InSingletonScope();

            Bind<IMotorSetupCoordinator>().To<MotorSetupCoordinator>().InSingletonScope();
            Bind<IApplySetupWithDocumentationFeedbackCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();
            Bind<IRtmoeContentService>().To<RtmoeContentService>().InSingletonScope();
            Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();
            Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();
            Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();
            // ISettingsInitializer is bound seven times here, and PlcCmModulesToRebind adds two
            // more. A constructor taking IEnumerable<ISettingsInitializer>, or a GetAll call,
            // receives one instance per binding, while a single Get<ISettingsInitializer> fails
            // because the request is ambiguous.
            Bind<ISettingsInitializer>().To<AutomaticEthernetModuleSelectorSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<ControlTypeSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<MachineTypeSettingsInitializer>().InSingletonScope();
            // The same PlcCommunicationDeviceSettingsInitializer instance is also resolvable
            // through IOptionModuleSettingsInitializer, alongside the option-module initializers
            // bound in PlcCmModulesToRebind.
            Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<PlcCommunicationDeviceSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<BrakeControlSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<UnitPrecisionSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<Id30XDriveSettingsInitializer>().InSingletonScope();
            // IProjectInitializer has two bindings, so, like the settings initializers, it is
            // consumed as a collection.
            Bind<IProjectInitializer>().To<MotorControlProjectInitializer>().InSingletonScope();
            Bind<IProjectInitializer>().To<BrakeControlDigitalIoProjectInitializer>().InSingletonScope();
            
        }
    }
}
