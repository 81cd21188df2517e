/*
 * Declares the H300 page factory, with one method per setup page: motor, option module, pumping
 * mode, hand-off-auto, PID, BACnet, fire mode and summary.
 */
using RENLEZA.Aoi.PageViewModels.ApplySetup.H300;
using RENLEZA.Aoi.PageViewModels.Motor.H300;
using RENLEZA.Aoi.PageViewModels.OptionModule.WithReason;
using RENLEZA.Aoi.PageViewModels.PID.H300;
using RENLEZA.Aoi.PageViewModels.PumpingMode.H300;
using RENLEZA.Aoi.PageViewModels.H300;
using RENLEZA.Aoi.PageViewModels.HandOffAuto.H300;

namespace RENLEZA.Aoi.Factories.PageViewModel.H300
{
    /// <summary>
    /// Shares its name with the F600 and PlcCm page factories; only the namespace tells them apart.
    /// </summary>
    public interface IPageViewModelAutoFactory
    {
        MotorPageViewModel CreateMotorSetupViewModel();

        OptionModulePageViewModel CreateOptionModuleSetupViewModel();

        PumpingModePageViewModel CreatePumpingModeSetupViewModel();

        HandOffAutoPageViewModel CreateHandOffAutoSetupViewModel();

        PidPageViewModel CreatePidSetupViewModel();

        BacNetPageViewModel CreateBacnetSetupViewModel();

        FireModePageViewModel CreateFireModeSetupViewModel();

        SummaryPageViewModel CreateSummaryViewModel();
    }
}
