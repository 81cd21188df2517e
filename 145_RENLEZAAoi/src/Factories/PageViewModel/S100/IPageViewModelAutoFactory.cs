/*
 * Declares the S100 page factory, with welcome, motor, control, speed and summary pages, each
 * created without arguments.
 */
using RENLEZA.Aoi.PageViewModels.Control.S100;
using RENLEZA.Aoi.PageViewModels.ApplySetup.S100;
using RENLEZA.Aoi.PageViewModels.Motor.S100;
using RENLEZA.Aoi.PageViewModels.Speed.S100;
using RENLEZA.Aoi.PageViewModels.Welcome.S100;

namespace RENLEZA.Aoi.Factories.PageViewModel.S100
{
    /// <summary>
    /// Unlike the other page factories, its method names end in PageViewModel rather than
    /// SetupViewModel.
    /// </summary>
    public interface IPageViewModelAutoFactory
    {
        WelcomePageViewModel CreateWelcomePageViewModel();

        MotorPageViewModel CreateMotorPageViewModel();

        ControlPageViewModel CreateControlPageViewModel();

        SpeedPageViewModel CreateSpeedPageViewModel();

        SummaryPageViewModel CreateSummaryPageViewModel();
    }
}
