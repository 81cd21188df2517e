using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States
{
    /// <summary>
    /// The test is prepared; the drive must be disabled before it can be enabled to start.
    /// </summary>
    internal class DisablePriorToStartState : RunPageState
    {
        public override HardwareEnableState HardwareEnableState
        {
            get { return HardwareEnableState.DisablePriorToStart; }
        }

        public override void Enter(RunPageViewModel runPage)
        {
            if (!runPage.IsHardwareEnabled)
            {
                runPage.ChangeState(new EnableToStartState());
            }
        }

        public override void EnableDrive(RunPageViewModel runPage)
        {
            // Still waiting for the drive to be disabled.
        }

        public override void DisableDrive(RunPageViewModel runPage)
        {
            runPage.ChangeState(new EnableToStartState());
        }
    }
}
