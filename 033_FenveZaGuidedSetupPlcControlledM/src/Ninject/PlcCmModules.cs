/*
 * Registers the PLC-controlled-motion services, factories, repositories, settings and initializers
 * in the kernel that Bootstrapper.BuildBaseKernel creates, alongside the shared connect, common
 * and AutoMapper modules. Ninject calls Load when the module is loaded into that kernel, and every
 * binding but one is a singleton, so each kernel hands all consumers the same instance of these
 * types. Some implementations are bound to two interfaces at once so both names reach one shared
 * object, and a few interfaces get several bindings so consumers can take the whole set.
 * Bootstrapper later unloads any module named like PlcCmModulesToRebind and loads that module on
 * top.
 */
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Coordinators;
using FenveZa.GuidedSetup.PlcControlledMotion.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories.Controls;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories.Encoder;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories.Encoder.Model;
using FenveZa.GuidedSetup.PlcControlledMotion.Functions.DriveResetService;
using FenveZa.GuidedSetup.PlcControlledMotion.Helpers;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.ProjectInitializers.BrakeControl;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.ProjectInitializers.MotorControl;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.AutomaticEthernetModuleSelection;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.BrakeControl;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.ControlType;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.ID30X;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.MachineType;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.PlcCommunicationDevice;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.Units;
using FenveZa.GuidedSetup.PlcControlledMotion.Monitors.ServiceMonitors.OptionModules;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.Services;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.DocumentationService;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.DriveModeService;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.FeedbackService;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.Motor;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.SlotEncoderService;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.TabTitleService;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Factories.Encoder.Model;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.Functions.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Initializers.ProjectInitializers;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Monitors.ServiceMonitors;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.PageDescriptor;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.GuidedSetup.Shared.Services.MacroFileService;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.GuidedSetup.Shared.Services.SlotEncoderService;
using FenveZa.GuidedSetup.Shared.Services.TabTitleService;
using FenveZa.GuidedSetup.Shared.Settings;

using RENLEZA.Motors;

using Ninject.Extensions.Conventions;
using Ninject.Extensions.Factory;
using Ninject.Extensions.NamedScope;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Ninject
{
    // Disable warning "Namespace does not correspond to file location"
#pragma warning disable IDE0130
    /// <summary>
    /// Registration of plc specific modules
    /// </summary>
    public sealed class PlcCmModules : NinjectModule
#pragma warning restore IDE0130 // Namespace does not correspond to file location
    {
        /// <inheritdoc/>
        public override void Load()
        {
            // Self-binding a concrete class with singleton scope makes every request for
            // PlcCmViewModel, direct or through a constructor, return one instance per kernel.
            this.Bind<PlcCmViewModel>().To<PlcCmViewModel>().InSingletonScope();

            // One AxisConfiguration object serves both interfaces, so values written through the
            // settings import/export side are the same ones read through IAxisConfiguration.
            this.Bind<IAxisConfiguration, ISettingsProviderImportExport>().To<AxisConfiguration>().InSingletonScope();

            // ToFactory comes from Ninject.Extensions.Factory and generates the factory
            // implementation at runtime, so these interfaces need no hand-written class; the
            // factory itself is a singleton.
            this.Bind<IMotorSetupViewModelAutoFactory>().ToFactory().InSingletonScope();
            this.Bind<IOptionModuleSelectorModelAutoFactory2>().ToFactory().InSingletonScope();
            // These factories are singletons themselves; whatever scope the objects they create
            // have is decided inside their own code.
            this.Bind<IMachineTypeUnitSettingFactory>().To<MachineTypeUnitSettingFactory>().InSingletonScope();
            this.Bind<IEncoderViewModelFactory>().To<EncoderViewModelFactory>().InSingletonScope();
            this.Bind<IEncoderWithAmcModelFactory>().To<EncoderWithAmcModelFactory>().InSingletonScope();
            this.Bind<IAutoConfigurationControlViewModelFactory>().To<AutoConfigurationControlViewModelFactory>().InSingletonScope();
            this.Bind<IGearboxDataControlViewModelFactory>().To<GearboxDataControlViewModelFactory>().InSingletonScope();
            this.Bind<IHomingFreezeConfigurationControlViewModelFactory>().To<HomingFreezeConfigurationControlViewModelFactory>().InSingletonScope();

            // The only non-singleton binding here: with InParentScope from the NamedScope
            // extension, each object that requests an ITabTitleService gets its own instance, tied
            // to that parent's lifetime.
            this.Bind<ITabTitleService>().To<TabTitleService>().InParentScope();
            // The qualified name resolves to the type under this project's Services namespace,
            // since the enclosing namespace is searched before the imported ones.
            this.Bind<IDriveModeService>().To<Services.DriveModeService.DriveModeService>().InSingletonScope();
            this.Bind<IDriveResetService>().To<DriveResetService>().InSingletonScope();
            // Like the axis configuration, one SlotEncoderWithAmcService instance answers requests
            // for both the AMC-aware and the plain slot encoder interface.
            this.Bind<ISlotEncoderWithAmcService, ISlotEncoderService>().To<SlotEncoderWithAmcService>().InSingletonScope();
            this.Bind<IFeedbackCoreService>().To<Services.FeedbackService.FeedbackCoreService>().InSingletonScope();
            this.Bind<IRtmoeService>().To<RtmoeService>().InSingletonScope();
            // Only this closed generic form is registered; a request for IMotorSelectionService
            // with other type arguments finds no binding in this module.
            this.Bind<IMotorSelectionService<DriveModes, MotorType>>().To<MotorSelectionService>().InSingletonScope();
            this.Bind<IContextHelpService>().To<Services.ContextHelpService.ContextHelpService>().InSingletonScope();
            this.Bind<IDocumentationService>().To<Services.DocumentationService.DocumentationService>().InSingletonScope();
            this.Bind<IUnitsService>().To<UnitsService>().InSingletonScope();
            this.Bind<IEncoderPageContentService>().To<EncoderPageContentService>().InSingletonScope();
            this.Bind<IEncoderViewModelContentService>().To<EncoderViewModelContentService>().InSingletonScope();
            this.Bind<IMacroFileService>().To<Services.MacroFileService.MacroFileService>().InSingletonScope();
            
            // OptionModuleServiceMonitor is this module's one IServiceMonitor registration.
            this.Bind<IServiceMonitor>().To<OptionModuleServiceMonitor>().InSingletonScope();

            // A single UnitDataRepository backs both the shared interface and the PLC-specific
            // one, so both see the same unit data.
            this.Bind<IUnitDataRepository, IUnitDataRepositoryPlcCm>().To<UnitDataRepository>().InSingletonScope();
            this.Bind<IControlTypeMapDataRepository>().To<ControlTypeMapDataRepository>().InSingletonScope();
            this.Bind<IParameterMapDataRepository>().To<ParameterMapDataRepository>().InSingletonScope();
            this.Bind<IBrakeControlDataRepository>().To<BrakeControlDataRepository>().InSingletonScope();

            // The machine-type settings below each have their own interface, so consumers can ask
            // for one concrete setting without choosing among several bindings.
            this.Bind<ISystemUnitSetting>().To<SystemUnitSetting>().InSingletonScope();

            this.Bind<IBallScrewLinearSlideMachineTypeUnitSetting>().To<BallScrewLinearSlideMachineTypeUnitSetting>().InSingletonScope();
            this.Bind<IBeltAndPulleyMachineTypeUnitSetting>().To<BeltAndPulleyMachineTypeUnitSetting>().InSingletonScope();
            this.Bind<IConveyorMachineTypeUnitSetting>().To<ConveyorMachineTypeUnitSetting>().InSingletonScope();
            this.Bind<IRackAndPinionMachineTypeUnitSetting>().To<RackAndPinionMachineTypeUnitSetting>().InSingletonScope();
            this.Bind<IStandardGearboxRatioMachineTypeUnitSetting>().To<StandardGearboxRatioMachineTypeUnitSetting>().InSingletonScope();
            this.Bind<IWormDriveMachineTypeUnitSetting>().To<WormDriveMachineTypeUnitSetting>().InSingletonScope();
            this.Bind<INoMachineTypeUnitSetting>().To<NoMachineTypeUnitSetting>().InSingletonScope();
            this.Bind<INoSelectionTypeUnitSetting>().To<NoSelectionTypeUnitSetting>().InSingletonScope();

            this.Bind<IMotorSetupCoordinator>().To<MotorSetupCoordinator>().InSingletonScope();
            this.Bind<IApplySetupWithDocumentationFeedbackCoordinator>().To<ApplySetupCoordinator>().InSingletonScope();

            // Convention binding: each class in this assembly derived from IPageDescriptor is
            // bound to its interfaces as a singleton, so a new page descriptor class is picked up
            // without a line here.
            this.Kernel.Bind(x => x.FromThisAssembly()
                .SelectAllClasses()
                    .InheritedFrom<IPageDescriptor>()
                    .BindAllInterfaces().Configure(b => b.InSingletonScope()));

            this.Bind<IRtmoeContentService>().To<RtmoeContentService>().InSingletonScope();
            this.Bind<IApplySetupContentService>().To<ApplySetupContentService>().InSingletonScope();
            
            this.Bind<IDriveResetServiceFunctions>().To<DriveResetServiceFunctions>().InSingletonScope();

            this.Bind<IEncoderModelFunctions>().To<EncoderModelFunctions>().InSingletonScope();
            this.Bind<IEncoderSetupHelperFunction>().To<EncoderSetupHelperFunction>().InSingletonScope();

            this.Bind<IParameterControlTypeHelper>().To<ParameterControlTypeHelper>().InSingletonScope();

            // Seven classes are bound to ISettingsInitializer; a consumer must request them as a
            // collection, since asking Ninject for a single ISettingsInitializer is ambiguous with
            // several bindings.
            this.Bind<ISettingsInitializer>().To<AutomaticEthernetModuleSelectorSettingsInitializer>().InSingletonScope();
            this.Bind<ISettingsInitializer>().To<ControlTypeSettingsInitializer>().InSingletonScope();
            this.Bind<ISettingsInitializer>().To<MachineTypeSettingsInitializer>().InSingletonScope();
            // PlcCommunicationDeviceSettingsInitializer is in the initializer set and is also
            // reachable on its own through IOptionModuleSettingsInitializer, with both routes
            // yielding one instance.
            this.Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<PlcCommunicationDeviceSettingsInitializer>().InSingletonScope();
            this.Bind<ISettingsInitializer>().To<BrakeControlSettingsInitializer>().InSingletonScope();
            this.Bind<ISettingsInitializer>().To<UnitPrecisionSettingsInitializer>().InSingletonScope();
            this.Bind<ISettingsInitializer>().To<Id30XDriveSettingsInitializer>().InSingletonScope();

            // As with the settings initializers, two IProjectInitializer bindings mean consumers
            // take them as a collection rather than a single instance.
            this.Bind<IProjectInitializer>().To<MotorControlProjectInitializer>().InSingletonScope();
            this.Bind<IProjectInitializer>().To<BrakeControlDigitalIoProjectInitializer>().InSingletonScope();
        }
    }
}
