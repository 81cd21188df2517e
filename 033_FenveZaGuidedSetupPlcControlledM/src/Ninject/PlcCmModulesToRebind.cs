/*
 * Loads the PLC-specific bindings by reading the current PLC type from the kernel's axis
 * configuration and registering, for that type, one option module service under three interfaces,
 * a primary option module validity service and two settings initializers. Everything is bound in
 * singleton scope, so each implementation is created at most once per kernel. The three branches
 * bind the same set of interfaces, so consumers see the same services whichever PLC type is
 * chosen; only the implementations differ.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.CyclicData;
using FenveZa.GuidedSetup.PlcControlledMotion.Initializers.SettingsInitializers.EthernetProtocol;
using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
using FenveZa.GuidedSetup.Shared.Initializers.SettingsInitializers;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using Ninject;
using Ninject.Modules;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Ninject
{
    /// <summary>
    /// Bindings that follow the PLC type chosen: its option module services and its cyclic data and
    /// Ethernet protocol initializers (added to those PlcCmModules binds). The PLC type is read from
    /// the axis configuration when the module loads, so the Bootstrapper reloads it after a change;
    /// PLC types without their own classes use the Rockwell (EtherNet/IP) ones.
    /// </summary>
    public sealed class PlcCmModulesToRebind : NinjectModule
    {
        public override void Load()
        {
            // IAxisConfiguration must already be bound when this module loads, because Load
            // resolves it at once from KernelInstance to pick the branch.
            switch (KernelInstance.Get<IAxisConfiguration>().CurrentPlcType)
            {
                case PlcType.Siemens:
                    // Binding the three interfaces in one call maps them to a single singleton, so
                    // the selector that OptionModuleServiceMonitor subscribes to is the same
                    // object that serves IOptionModuleService and the primary selection interface.
                    Bind<IOptionModuleService, IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService>().To<OptionModuleServiceSiemens>().InSingletonScope();
                    Bind<IPrimaryOptionModuleValidityService>().To<PrimaryOptionModuleValidityServiceSiemens>().InSingletonScope();
                    // Each initializer is bound to both ISettingsInitializer and
                    // IOptionModuleSettingsInitializer, so it shows up among general settings
                    // initializers and also in the list OptionModuleServiceMonitor receives.
                    Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<CyclicDataSettingsInitializerSiemens>().InSingletonScope();
                    Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<EthernetProtocolSettingsInitializerSiemens>().InSingletonScope();
                    break;
                case PlcType.CodesysEcat:
                    Bind<IOptionModuleService, IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService>().To<OptionModuleServiceCodesysEcat>().InSingletonScope();
                    Bind<IPrimaryOptionModuleValidityService>().To<PrimaryOptionModuleValidityServiceCodesysEcat>().InSingletonScope();
                    Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<CyclicDataSettingsInitializerCodesysEcat>().InSingletonScope();
                    Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<EthernetProtocolSettingsInitializerCodesysEcat>().InSingletonScope();
                    break;
                default:
                    Bind<IOptionModuleService, IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService>().To<OptionModuleServiceRockwell>().InSingletonScope();
                    Bind<IPrimaryOptionModuleValidityService>().To<PrimaryOptionModuleValidityServiceRockwell>().InSingletonScope();
                    Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<CyclicDataSettingsInitializerRockwell>().InSingletonScope();
                    Bind<ISettingsInitializer, IOptionModuleSettingsInitializer>().To<EthernetProtocolSettingsInitializerRockwell>().InSingletonScope();
                    break;
            }
        }
    }
}
