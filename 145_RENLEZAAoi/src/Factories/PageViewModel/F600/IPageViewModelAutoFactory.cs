/*
 * Declares the F600 page factory, with one method per setup page: motor and option module,
 * encoder, pumping mode, volume and flow, hand-off-auto, PID and its thresholds, start-stop,
 * no-flow, dry well, flow compensation, pump clean, cascade, multi-leader and summary.
 */
using RENLEZA.Aoi.PageViewModels.ApplySetup.F600;
using RENLEZA.Aoi.PageViewModels.Encoder.F600;
using RENLEZA.Aoi.PageViewModels.Motor.F600;
using RENLEZA.Aoi.PageViewModels.OptionModule.WithReason;
using RENLEZA.Aoi.PageViewModels.PID.F600;
using RENLEZA.Aoi.PageViewModels.PumpingMode.F600;
using RENLEZA.Aoi.PageViewModels.HandOffAuto.F600;
using RENLEZA.Aoi.PageViewModels.F600;

namespace RENLEZA.Aoi.Factories.PageViewModel.F600
{
    /// <summary>
    /// Each method takes no arguments and returns a concrete page view model type rather than a
    /// shared base type.
    /// </summary>
    public interface IPageViewModelAutoFactory
    {
        MotorPageViewModel CreateMotorSetupViewModel();

        OptionModulePageViewModel CreateOptionModuleSetupViewModel();

        EncoderPageViewModel CreateEncoderSetupViewModel();

        PumpingModePageViewModel CreatePumpingModeSetupViewModel();

        VolumeAndFlowPageViewModel CreateVolumeAndFlowSetupViewModel();

        HandOffAutoPageViewModel CreateHandOffAutoSetupViewModel();

        PidPageViewModel CreatePidSetupViewModel();

        /// <summary>
        /// The PID limits page is built as a PidThresholdsPageViewModel.
        /// </summary>
        PidThresholdsPageViewModel CreatePidLimitsSetupViewModel();

        StartStopPageViewModel CreateStartStopSetupViewModel();

        NoFlowPageViewModel CreateNoFlowSetupViewModel();

        DryWellPageViewModel CreateDryWellViewModel();

        FlowCompensationPageViewModel CreateFlowCompensationViewModel();

        PumpCleanPageViewModel CreatePumpCleanViewModel();

        CascadePageViewModel CreateCascadeViewModel();

        MultiLeaderPageViewModel CreateMultiLeaderViewModel();

        /// <summary>
        /// The summary page is declared last among these methods.
        /// </summary>
        SummaryPageViewModel CreateSummaryViewModel();
    }
}
