/*
 * Holds the display state of one progress stage for a bound view. The stage's run state is fixed
 * at construction. The description starts as that run state's display name and can be replaced
 * later. The current and visible flags are set from outside as the run moves on. Each settable
 * property raises a change notification only when its value actually changes, so setting the same
 * value twice notifies once.
 */
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels
{
    /// <summary>
    /// One stage of the run (not started, in progress, finished): shown once reached, marked while current, with
    /// its run state's name or, for the finished stage, the result.
    /// </summary>
    internal class ProgressStageViewModel : ViewModelBase
    {
        private string _description;
        private bool _isCurrent;
        private bool _isVisible;

        public ProgressStageViewModel(RunStateType runState)
        {
            // The run state is assigned only here; nothing in this class uses the private setter
            // again, so a stage keeps its run state for its whole life.
            RunState = runState;
            _description = EnumTypeManager.GetEnumMemberDisplayName(runState);
        }

        public RunStateType RunState { get; private set; }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public bool IsCurrent
        {
            get { return _isCurrent; }
            set
            {
                if (_isCurrent != value)
                {
                    _isCurrent = value;
                    RaisePropertyChanged(() => IsCurrent);
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }
    }
}
