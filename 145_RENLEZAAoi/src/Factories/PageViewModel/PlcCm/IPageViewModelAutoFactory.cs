/*
 * Declares the PlcCm page factory, with one parameterless method per page: hardware selection,
 * motor, option module, encoder, frequency and RPM, the machine pages, hard limits, mechanical
 * brake, cyclic data, units, EGB, RTMOE, homing and summary.
 */
using RENLEZA.Aoi.PageViewModels.ApplySetup.PlcCm;
using RENLEZA.Aoi.PageViewModels.Encoder.PlcCm;
using RENLEZA.Aoi.PageViewModels.Motor.PlcCm;
using RENLEZA.Aoi.PageViewModels.OptionModule.PlcCm;
using RENLEZA.Aoi.PageViewModels.PlcCm;

namespace RENLEZA.Aoi.Factories.PageViewModel.PlcCm
{
    /// <summary>
    /// Each method returns its concrete page view model type, so callers get the specific page
    /// without casting.
    /// </summary>
    public interface IPageViewModelAutoFactory
    {
        HardwareSelectionPageViewModel CreateHardwareSelectionViewModel();
        
        MotorPageViewModel CreateMotorSetupViewModel();

        /// <summary>
        /// The option module page here is the with-primary-selection variant.
        /// </summary>
        OptionModuleWithPrimarySelectionPageViewModel CreateOptionModuleSetupViewModel();

        EncoderPageViewModel CreateEncoderSetupViewModel();

        FrequencyPageViewModel CreateFrequencySetupViewModel();

        RpmPageViewModel CreateRpmSetupViewModel();

        /// <summary>
        /// The gearbox ratio, belt and pulley, ball screw linear slide, rack and pinion, worm drive
        /// and conveyor pages share names with MachineType members, apart from NoMachine.
        /// </summary>
        GearboxRatioPageViewModel CreateGearboxRatioViewModel();

        BeltAndPulleyPageViewModel CreateBeltAndPulleySetupViewModel();
        
        BallScrewLinearSlidePageViewModel  CreateBallScrewLinearSlideSetupViewModel();

        RackAndPinionPageViewModel CreateRackAndPinionSetupViewModel();

        WormDrivePageViewModel CreateWormDriveSetupViewModel();

        ConveyorPageViewModel CreateConveyorSetupViewModel();

        HardLimitsPageViewModel CreateHardLimitsSetupViewModel();

        MechanicalBrakePageViewModel CreateMechanicalBrakeControlSetupViewModel();

        /// <summary>
        /// Cyclic data inputs and outputs are built as separate pages.
        /// </summary>
        CyclicDataInputsPageViewModel CreateCyclicDataInputsViewModel();

        CyclicDataOutputsPageViewModel CreateCyclicDataOutputsViewModel();

        UnitsPageViewModel CreateUnitsSetupViewModel();

        EgbPageViewModel CreateEgbSetupViewModel();

        RtmoePageViewModel CreateRtmoeSetupViewModel();

        HomingPageViewModel CreateHomingSetupViewModel();

        SummaryPageViewModel CreateSummaryViewModel();
    }
}
