/*
 * Base for run-page states that report the hardware as Disabled. The state is sealed so subclasses
 * cannot change it, and enabling the drive does nothing here.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States.BaseStates
{
    internal abstract class FinishedState : RunPageState
    {
        public sealed override HardwareEnableState HardwareEnableState
        {
            get { return HardwareEnableState.Disabled; }
        }

        public override void EnableDrive(RunPageViewModel runPage)
        {
            // Nothing to do - the drive is already disabled
        }
    }
}
