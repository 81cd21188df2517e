/*
 * Resolves from the Ninject kernel the unit setting that matches the machine type currently held
 * in the axis configuration. The type is read on every call, so a change in the configuration is
 * picked up the next time a setting is requested.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Settings;
using Ninject;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories
{
    /// <summary>
    /// Gives the unit setting bound for the machine type currently chosen in the axis configuration.
    /// </summary>
    public sealed class MachineTypeUnitSettingFactory : IMachineTypeUnitSettingFactory
    {
        private readonly IKernel _kernel;
        private readonly IAxisConfiguration _axisConfiguration;

        public MachineTypeUnitSettingFactory(IKernel kernel, IAxisConfiguration axisConfiguration)
        {
            _kernel = kernel;
            _axisConfiguration = axisConfiguration;
        }

        /// <summary>
        /// Each case asks the kernel for a specific setting interface; whether the same instance
        /// comes back on repeated calls depends on that interface's binding scope.
        /// </summary>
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
                // Any value without its own case falls back to the no-selection setting; NoMachine
                // is a separate case with its own setting and does not end up here.
                default:
                    return _kernel.Get<INoSelectionTypeUnitSetting>();
            }
        }
    }
}
