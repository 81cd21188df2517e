/*
 * Base for run-page states that report DisableToFinish as their hardware enable state; the sealed
 * override keeps every subclass on that value.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States.BaseStates
{
    internal abstract class FinishedEnabledState : RunPageState
    {
        public sealed override HardwareEnableState HardwareEnableState
        {
            get { return HardwareEnableState.DisableToFinish; }
        }
    }
}
