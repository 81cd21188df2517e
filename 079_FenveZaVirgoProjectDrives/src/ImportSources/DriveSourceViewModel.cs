/*
 * Base view model for one import source. It tracks whether the source is included, starting as
 * true, and on each real change raises a property-change notification and then
 * IsSourceIncludedChanged, which the source collection listens to. Subclasses expose the wrapped
 * object through InnerSource.
 */
using System;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;

namespace FenveZa.Virgo.Project.Drives.ImportSources
{
    public abstract class DriveSourceViewModel : ViewModelBase, IDriveSource
    {
        #region "Constructors"

        protected DriveSourceViewModel()
        {
            _isSourceIncluded = true;
        }

        #endregion

        #region "Methods"

        private void RaiseChangedEvent(EventHandler changedEvent)
        {
            // Copying the handler to a local means the null check and the call use the same
            // delegate even if a handler is removed in between.
            EventHandler eventHandler = changedEvent;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }

        #endregion

        #region "Properties"

        public abstract object InnerSource { get; }

        #endregion

        #region "Fields"

        private bool _isSourceIncluded;

        #endregion

        #region "Events"

        public event EventHandler IsSourceIncludedChanged;
        #endregion
        #region IDriveSource Members

        public bool IsSourceIncluded
        {
            get
            {
                return _isSourceIncluded;
            }
            set
            {
                // Assigning the current value does nothing, so no events fire unless the flag
                // actually flips.
                if (_isSourceIncluded != value)
                {
                    _isSourceIncluded = value;
                    RaisePropertyChanged(() => IsSourceIncluded);
                    RaiseChangedEvent(IsSourceIncludedChanged);
                }
            }
        }

        public bool IsHighlighted { get; set; }

        #endregion
    }
}
