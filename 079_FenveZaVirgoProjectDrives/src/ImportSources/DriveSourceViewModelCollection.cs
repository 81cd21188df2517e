/*
 * Observable collection of import sources that watches each member's include flag. It hooks
 * members as they are added and unhooks them as they are removed. When one member's flag changes,
 * it copies the new value to the highlighted members that differ and raises
 * IncludedSourceCountChanged. A non-null synchroniser field marks a sync in progress, so the flag
 * changes that the sync itself causes do not start another sync.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using FenveZa.Virgo.Project.Drives.Tools;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;

namespace FenveZa.Virgo.Project.Drives.ImportSources
{
    public class DriveSourceViewModelCollection : ObservableCollection<IDriveSource>, IDriveSourceCollection
    {
        #region "Constructors"

        public DriveSourceViewModelCollection()
        {
            Initialise();
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Declared with new rather than as an override, so only calls made through this class's
        /// own type raise the count event after clearing.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            RaiseIncludedSourceCountChanged();
        }

        private void Initialise()
        {
            CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (IDriveSource driveSource in e.NewItems.Cast<IDriveSource>())
                {
                    driveSource.IsSourceIncludedChanged += OnDriveSource_IsSourceIncludedChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (IDriveSource driveSource in e.OldItems.Cast<IDriveSource>())
                {
                    driveSource.IsSourceIncludedChanged -= OnDriveSource_IsSourceIncludedChanged;
                }
            }
        }

        private void OnDriveSource_IsSourceIncludedChanged(object sender, EventArgs e)
        {
            var changedDriveSource = sender as IDriveSource;
            if (changedDriveSource != null)
            {
                SynchroniseIsSourceIncluded(changedDriveSource);
            }
            RaiseIncludedSourceCountChanged();
        }

        private void SynchroniseIsSourceIncluded(IDriveSource clickedDriveSource)
        {
            // Example: highlighted sources A, B and C are all included, and A is unticked. The
            // synchroniser sets B and C to false, and each raises its changed event back into the
            // handler. Each of those calls returns here at once but still raises the count event,
            // and A's own handler raises it once more, so the event fires three times.
            if (_includedSourceSynchroniser != null) return;
            _includedSourceSynchroniser = new IncludedSourceSynchroniser(this, clickedDriveSource);
            _includedSourceSynchroniser.UpdateDriveSources();
            _includedSourceSynchroniser = null;
        }
        #endregion

        #region "Events"

        public event EventHandler IncludedSourceCountChanged;
        private IncludedSourceSynchroniser _includedSourceSynchroniser;

        #endregion

        #region IDriveSourceCollection Members

        private void RaiseIncludedSourceCountChanged()
        {
            EventHandler eventHandler = IncludedSourceCountChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }
        }

        #endregion
    }
}
