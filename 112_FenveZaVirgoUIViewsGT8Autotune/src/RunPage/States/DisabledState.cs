using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States.BaseStates;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States
{
    /// <summary>
    /// The test has ended and the drive is disabled.
    /// </summary>
    internal class DisabledState : FinishedState
    {
    }
}
