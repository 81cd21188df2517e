/*
 * Binds the PlcCm option-module services and two extra settings initializers to one of two class
 * families, chosen by the PLC type held in the axis configuration. When loaded for
 * Implementation.PlcCm, it resolves IAxisConfiguration from the kernel and reads CurrentPlcType
 * once, so the IAxisConfiguration binding from PlcCmModules must already be present. The choice
 * stays fixed for that kernel even if the PLC type changes later.
 */
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Enums.PlcCm;
using RENLEZA.Aoi.GuidedSetup;
using RENLEZA.Aoi.Initializers.SettingsInitializers;
using RENLEZA.Aoi.Initializers.SettingsInitializers.CyclicData.PlcCm;
using RENLEZA.Aoi.Initializers.SettingsInitializers.EthernetProtocol.PlcCm;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
using Ninject;
using Ninject.Modules;

namespace RENLEZA.Aoi.Ninject.Modules.PlcCm
{
    public class PlcCmModulesToRebind : NinjectModule
    {
        private readonly Implementation _implementation;

        public PlcCmModulesToRebind(Implementation implementation)
        {
            _implementation = implementation;
        }

        public override void Load()
        {
            // For any other implementation the module adds nothing, and the kernel resolves
            // IAxisConfiguration only through this branch.
            if (_implementation == Implementation.PlcCm)
            {
                LoadImp();
            }
        }

        private void LoadImp()
        {
            // KernelInstance is the kernel this module is being loaded into, so this call creates
            // or fetches the singleton AxisConfiguration during module loading.
            bool IsSiemensPlc() => KernelInstance.Get<IAxisConfiguration>().CurrentPlcType == PlcType.Siemens;

            // Evaluated once and reused by both branches, so the option-module services and the
            // initializers always come from the same family.
            bool isSiemensPlc = IsSiemensPlc();

            // Any other CurrentPlcType value takes the else branches, which makes that second
            // class family the fallback.
            if (isSiemensPlc)
            {
                // One singleton serves all three option-module interfaces, so selecting a primary
                // module through one interface is seen through the others.
                Bind<IOptionModuleService, IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService>().To<OptionModuleServiceSiemens>().InSingletonScope();
                Bind<IPrimaryOptionModuleValidityService>().To<PrimaryOptionModuleValidityServiceSiemens>().InSingletonScope();
            }
            else
            {
                Bind<IOptionModuleService, IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService>().To<OptionModuleServiceRockwell>().InSingletonScope();
                Bind<IPrimaryOptionModuleValidityService>().To<PrimaryOptionModuleValidityServiceRockwell>().InSingletonScope();
            }
            
            if (isSiemensPlc)
            {
                // Each of these adds to the ISettingsInitializer collection from PlcCmModules and
                // is also resolvable as IOptionModuleSettingsInitializer, sharing one instance per
                // class.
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
