/*
 * Copies the include flag of the source that changed onto every other highlighted source whose
 * flag differs, so a highlighted group moves together, while unhighlighted sources are left alone.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;

namespace FenveZa.Virgo.Project.Drives.Tools
{
    internal class IncludedSourceSynchroniser
    {
        #region "Fields"

        private readonly IDriveSourceCollection _allDriveSources;
        private readonly IDriveSource _clickedDriveSource;

        #endregion

        #region "Constructors"

        public IncludedSourceSynchroniser(IDriveSourceCollection allDriveSources, IDriveSource clickedDriveSource)
        {
            _allDriveSources = allDriveSources;
            _clickedDriveSource = clickedDriveSource;
        }

        #endregion

        #region "Methods"

        public void UpdateDriveSources()
        {
            bool sourceValue = _clickedDriveSource.IsSourceIncluded;

            // The matches are collected into a list before any assignment, so the set to update is
            // fixed by the flags as they stood when the change arrived.
            List<IDriveSource> highlightedNotSameSource =
                _allDriveSources.Where(d => d.IsHighlighted && d.IsSourceIncluded != sourceValue).ToList();
            foreach (IDriveSource driveSource in highlightedNotSameSource)
            {
                driveSource.IsSourceIncluded = sourceValue;
            }
        }

        #endregion
    }
}
