/*
 * Registers the dependency injection bindings for the PlcCm guided-setup implementation, and does
 * so only when the module is built for that implementation. The PLC type is read once from the
 * kernel before any binding is made, and it picks either the Siemens or the Rockwell classes for
 * option-module selection, validity, cyclic data and Ethernet protocol. Most services are
 * singletons, so every consumer of an interface shares one instance. Several initializers are
 * bound to ISettingsInitializer, so consumers must ask for all of them rather than a single one.
 */
using FenveZa.Common.Devices;
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Coordinators.ApplySetup.PlcCm;
using RENLEZA.Aoi.Coordinators.Motor.PlcCm;
using RENLEZA.Aoi.Enums.PlcCm;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Factories.Encoder.Model;
using RENLEZA.Aoi.Factories.Encoder.ViewModel.PlcCm;
using RENLEZA.Aoi.Factories.PageViewModel;
using RENLEZA.Aoi.Factories.PageViewModel.PlcCm;
using RENLEZA.Aoi.Functions.EncoderSlot;
using RENLEZA.Aoi.Functions.EncoderSlot.PlcCm;
using RENLEZA.Aoi.Monitors.ServiceMonitors;
using RENLEZA.Aoi.Monitors.ServiceMonitors.OptionModules.PlcCm;
using RENLEZA.Aoi.Services.ContentService.ApplySetup;
using RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm;
using RENLEZA.Aoi.Services.ContentService.Rtmoe.PlcCm;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.Services.ContextHelpService.PlcCm;
using RENLEZA.Aoi.Services.DocumentationService;
using RENLEZA.Aoi.Services.DocumentationService.PlcCm;
using RENLEZA.Aoi.Services.DriveModeService;
using RENLEZA.Aoi.Services.DriveModeService.PlcCm;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.FeedbackService.PlcCm;
using RENLEZA.Aoi.Services.Motor.PlcCm;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.Services.SlotEncoderService.PlcCm;
using RENLEZA.Aoi.Services.TabNavigationService.PlcCm;
using RENLEZA.Aoi.Services.TabNavigationService;
using RENLEZA.Aoi.Services.TabSubTitleService;
using RENLEZA.Aoi.Services.TabSubTitleService.PlcCm;
using RENLEZA.Aoi.Services.TabVisibilityService;
using RENLEZA.Aoi.Services.TabVisibilityService.PlcCm;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.Settings.MachineTypes;
using RENLEZA.Aoi.SettingsInitializers;
using RENLEZA.Aoi.SettingsInitializers.AutomaticEthernetModuleSelection.PlcCm;
using RENLEZA.Aoi.SettingsInitializers.BrakeControl.PlcCm;
using RENLEZA.Aoi.SettingsInitializers.ControlType.PlcCm;
using RENLEZA.Aoi.SettingsInitializers.CyclicData.PlcCm;
using RENLEZA.Aoi.SettingsInitializers.EthernetProtocol.PlcCm;
using RENLEZA.Aoi.SettingsInitializers.MachineType.PlcCm;
using RENLEZA.Aoi.SettingsInitializers.MotorControl.PlcCm;
using RENLEZA.Aoi.SettingsInitializers.PlcCommunicationDevice.PlcCm;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Motors;
using Ninject;
using Ninject.Modules;
using Ninject.Extensions.Factory;

namespace RENLEZA.Aoi.Ninject.Modules.Implementations
{
    public sealed class PlcCmModules : NinjectModule
    {
        /// <summary>
        /// Chosen implementation passed in by the caller; Load compares it against PlcCm to decide
        /// whether this module contributes anything.
        /// </summary>
        private readonly GuidedSetup.Implementation _implementation;

        public PlcCmModules(GuidedSetup.Implementation implementation)
        {
            _implementation = implementation;
        }

        public override void Load()
        {
            // For any other implementation the module adds no bindings, so several implementation
            // modules can all be loaded while only the matching one takes effect.
            if (_implementation == GuidedSetup.Implementation.PlcCm)
            {
                LoadImp();
            }
        }

        private void LoadImp()
        {
            bool IsSiemensPlc()
            {
                // IAxisConfiguration must already be resolvable from the kernel when Load runs, or
                // Get throws; any PLC type other than Siemens falls through to the Rockwell
                // bindings below.
                return KernelInstance.Get<IAxisConfiguration>().CurrentPlcType == PlcType.Siemens;
            }

            // Evaluated once, at load time: the bindings are fixed by the PLC type seen now, and a
            // later change to CurrentPlcType does not rebind anything.
            var isSiemensPlc = IsSiemensPlc();

            Bind<IMachineTypeUnitSettingFactory>().To<MachineTypeUnitSettingFactory>().InSingletonScope();

            // ToFactory lets the factory extension generate the implementation, so the interface's
            // methods create view models by resolving them from the kernel.
            Bind<IPageViewModelAutoFactory>().ToFactory().InSingletonScope();
            Bind<IPageViewModelFactory>().To<PageViewModelFactory>().InSingletonScope();

            Bind<IEncoderViewModelFactory>().To<EncoderViewModelFactory>().InSingletonScope();
            Bind<IEncoderWithAmcModelFactory>().To<EncoderWithAmcModelFactory>().InSingletonScope();

            Bind<ITabVisibilityService>().To<TabVisibilityService>().InSingletonScope();
            // No scope is given, so this binding is transient and each request gets a new
            // TabSubTitleServicePlcCm.
            Bind<ITabSubTitleService>().To<TabSubTitleServicePlcCm>();

            Bind<IDriveModeService>().To<DriveModeService>().InSingletonScope();

            // Binding two interfaces in one call with singleton scope makes both interfaces
            // resolve to the same SlotEncoderWithAmcService instance.
            Bind<ISlotEncoderWithAmcService, ISlotEncoderService>().To<SlotEncoderWithAmcService>().InSingletonScope();

            Bind<IFeedbackCoreService>().To<FeedbackCoreService>().InSingletonScope();

            Bind<IMotorSelectionService<DriveModes, MotorType>>().To<MotorSelectionService>().InSingletonScope();

            Bind<IContextHelpService>().To<ContextHelpService>().InSingletonScope();

            Bind<IDocumentationService>().To<DocumentationService>().InSingletonScope();

            Bind<IEncoderPageContentService>().To<EncoderPageContentService>().InSingletonScope();
            Bind<IEncoderViewModelContentService>().To<EncoderViewModelContentService>().InSingletonScope();

            if (isSiemensPlc)
            {
                // All three option-module interfaces share one Siemens instance, so a primary
                // selection made through one interface is seen through the others.
                Bind<IOptionModuleService, IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService>().To<OptionModuleServiceSiemens>().InSingletonScope();
                Bind<IPrimaryOptionModuleValidityService>().To<PrimaryOptionModuleValidityServiceSiemens>().InSingletonScope();
            }
            else
            {
                Bind<IOptionModuleService, IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService>().To<OptionModuleServiceRockwell>().InSingletonScope();
                Bind<IPrimaryOptionModuleValidityService>().To<PrimaryOptionModuleValidityServiceRockwell>().InSingletonScope();
            }

            // The monitor is bound after the option-module services it presumably watches, but the
            // kernel resolves by binding, so it picks up whichever branch above ran.
            Bind<IServiceMonitor>().To<OptionModuleServiceMonitor>().InSingletonScope();

            Bind<ITabRepository>().To<TabRepositoryPlcCm>().InSingletonScope();

            Bind<ISystemUnitSetting>().To<SystemUnitSetting>().InSingletonScope();

            Bind<IBallScrewLinearSlideMachineTypeUnitSetting>().To<BallScrewLinearSlideMachineTypeUnitSetting>().InSingletonScope();
            Bind<IBeltAndPulleyMachineTypeUnitSetting>().To<BeltAndPulleyMachineTypeUnitSetting>().InSingletonScope();
            Bind<IConveyorMachineTypeUnitSetting>().To<ConveyorMachineTypeUnitSetting>().InSingletonScope();
            Bind<IRackAndPinionMachineTypeUnitSetting>().To<RackAndPinionMachineTypeUnitSetting>().InSingletonScope();
            Bind<IWormDriveMachineTypeUnitSetting>().To<WormDriveMachineTypeUnitSetting>().InSingletonScope();
            Bind<INoMachineTypeUnitSetting>().To<NoMachineTypeUnitSetting>().InSingletonScope();
            Bind<INoSelectionTypeUnitSetting>().To<NoSelectionTypeUnitSetting>().InSingletonScope();

            Bind<IMotorSetupCoordinator>().To<MotorSetupCoordinator>().InSingletonScope();

            Bind<IApplySetupWithDocumentationFeedbackCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            Bind<IRtmoeContentService>().To<RtmoeContentService>().InSingletonScope();
            Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();

            Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();

            // Each line adds another ISettingsInitializer binding; resolving a single
            // ISettingsInitializer would fail as ambiguous, so they are meant to be taken as a
            // collection.
            Bind<ISettingsInitializer>().To<AutomaticEthernetModuleSelectorSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<ControlTypeSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<MachineTypeSettingsInitializer>().InSingletonScope();
            // This initializer is also reachable as IOptionModuleSettingsInitializer, sharing the
            // same singleton with its ISettingsInitializer registration.
            Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<PlcCommunicationDeviceSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<BrakeControlDigitalIoSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<BrakeControlSettingsInitializer>().InSingletonScope();
            Bind<ISettingsInitializer>().To<MotorControlSettingsInitializer>().InSingletonScope();

            // Same PLC split as the option-module services, so initializers and services always
            // come from the same vendor branch.
            if (isSiemensPlc)
            {
                Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<CyclicDataSettingsInitializerSiemens>().InSingletonScope();
                Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<EthernetProtocolSettingsInitializerSiemens>().InSingletonScope();
            }
            else
            {
                Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<CyclicDataSettingsInitializerRockwell>().InSingletonScope();
                Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<EthernetProtocolSettingsInitializerRockwell>().InSingletonScope();
            }
        }
    }
}
