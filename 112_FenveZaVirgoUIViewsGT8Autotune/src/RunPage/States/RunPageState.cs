using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.States
{
    /// <summary>
    /// A step of the run page: what the user has to do with the drive's hardware enable, and what the drive's
    /// enable, the end of the test and its failure lead to.
    /// </summary>
    internal abstract class RunPageState
    {
        public abstract HardwareEnableState HardwareEnableState { get; }

        /// <summary>
        /// The state has become the run page's.
        /// </summary>
        public virtual void Enter(RunPageViewModel runPage)
        {
        }

        /// <summary>
        /// The drive's hardware enable has come on. A test starts only from a disabled drive, so by default the
        /// drive has to be disabled first.
        /// </summary>
        public virtual void EnableDrive(RunPageViewModel runPage)
        {
            runPage.ChangeState(new DisablePriorToStartState());
        }

        /// <summary>
        /// The drive's hardware enable has gone off.
        /// </summary>
        public virtual void DisableDrive(RunPageViewModel runPage)
        {
        }

        /// <summary>
        /// The drive has ended the test, or the test failed (a trip or the time-out).
        /// </summary>
        public virtual void EndTest(RunPageViewModel runPage)
        {
        }
    }
}
