using RENLEZA.Aoi.ViewModels.Motor;

namespace RENLEZA.Aoi.Factories
{
    /// <summary>
    /// Both methods resolve by return type. Neither name starts with Get, so no named binding
    /// applies.
    /// </summary>
    public interface IMotorSetupViewModelAutoFactory
    {
        MotorInductionSetupViewModel CreateInductionSetupViewModel();

        MotorServoSetupViewModel CreateServoSetupViewModel();
    }
}
