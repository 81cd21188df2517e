/*
 * Maps the axis configuration's current machine type to the matching unit setting and resolves it
 * from the Ninject kernel on every call. The machine type is read at call time, so the caller gets
 * the setting for whichever type is current then. Whether the kernel returns a shared or a new
 * instance depends on its bindings.
 */
using RENLEZA.Aoi.Configuration.PlcCm;
using RENLEZA.Aoi.Enums.PlcCm;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.Settings.MachineTypes;
using Ninject;

namespace RENLEZA.Aoi.Factories
{
    /// <summary>
    /// Gives the unit setting of the axis's current machine type, resolved from the kernel when asked.
    /// </summary>
    public class MachineTypeUnitSettingFactory : IMachineTypeUnitSettingFactory
    {
        private readonly IKernel _kernel;
        private readonly IAxisConfiguration _axisConfiguration;

        public MachineTypeUnitSettingFactory(IKernel kernel, IAxisConfiguration axisConfiguration)
        {
            _kernel = kernel;
            _axisConfiguration = axisConfiguration;
        }

        public IMachineTypeUnitSetting CurrentMachineTypeUnitSetting()
        {
            switch (_axisConfiguration.CurrentMachineType)
            {
                case MachineType.StandardGearboxRatio:
                    return _kernel.Get<IStandardGearboxRatioMachineTypeUnitSetting>();
                case MachineType.BeltAndPulley:
                    return _kernel.Get<IBeltAndPulleyMachineTypeUnitSetting>();
                case MachineType.BallScrewLinearSlide:
                    return _kernel.Get<IBallScrewLinearSlideMachineTypeUnitSetting>();
                case MachineType.RackAndPinion:
                    return _kernel.Get<IRackAndPinionMachineTypeUnitSetting>();
                case MachineType.Conveyor:
                    return _kernel.Get<IConveyorMachineTypeUnitSetting>();
                case MachineType.WormDrive:
                    return _kernel.Get<IWormDriveMachineTypeUnitSetting>();
                case MachineType.NoMachine:
                    return _kernel.Get<INoMachineTypeUnitSetting>();
                // Any machine type not listed above falls back to the no-selection setting.
                default:
                    return _kernel.Get<INoSelectionTypeUnitSetting>();
            }
        }
    }
}
