using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States
{
    /// <summary>
    /// The drive is enabled and runs the test. Its end leaves the drive enabled until the user disables it;
    /// disabling the drive first stops the test.
    /// </summary>
    internal class RunningState : RunPageState
    {
        public override HardwareEnableState HardwareEnableState
        {
            get { return HardwareEnableState.Enabled; }
        }

        public override void EnableDrive(RunPageViewModel runPage)
        {
            // Already enabled.
        }

        public override void DisableDrive(RunPageViewModel runPage)
        {
            runPage.Progress.FinishAutotune();
            runPage.ChangeState(new DisabledState());
        }

        public override void EndTest(RunPageViewModel runPage)
        {
            if (runPage.Progress.ResultState == ResultStateType.None)
            {
                runPage.Progress.ResultState = ResultStateType.Success;
            }

            runPage.Progress.FinishAutotune();
            runPage.ChangeState(runPage.IsHardwareEnabled ? new DisableToFinishState() : new DisabledState());
        }
    }
}
