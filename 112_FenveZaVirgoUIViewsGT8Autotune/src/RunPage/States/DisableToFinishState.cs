using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States.BaseStates;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States
{
    /// <summary>
    /// The test has ended with the drive still enabled: disabling it finishes.
    /// </summary>
    internal class DisableToFinishState : FinishedEnabledState
    {
        public override void DisableDrive(RunPageViewModel runPage)
        {
            runPage.ChangeState(new DisabledState());
        }
    }
}
