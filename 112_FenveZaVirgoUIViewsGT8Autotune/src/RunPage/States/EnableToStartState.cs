/*
 * Waits with the drive disabled; when its hardware enable comes on, the progress view model starts
 * the autotune and the run page moves to the running state.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States
{
    /// <summary>
    /// The drive is disabled; enabling it starts the test.
    /// </summary>
    internal class EnableToStartState : RunPageState
    {
        public override HardwareEnableState HardwareEnableState
        {
            get { return HardwareEnableState.EnableToStart; }
        }

        /// <summary>
        /// Disabling the drive or ending the test keeps the base class's handling, which does
        /// nothing.
        /// </summary>
        public override void EnableDrive(RunPageViewModel runPage)
        {
            runPage.Progress.StartAutotune();
            runPage.ChangeState(new RunningState());
        }
    }
}
