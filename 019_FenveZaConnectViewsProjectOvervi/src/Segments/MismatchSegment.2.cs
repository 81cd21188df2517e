/*
 * Collects the mismatches reported by dual segments into one badge that the view can list. Each
 * segment reports through UpdateMismatches under its MismatchKey: a non-null Mismatch adds or
 * replaces the entry for that key, and a null one removes it. After every report, the segment
 * refreshes so that its visibility and sorted list follow the current set of entries.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NLog;
    using ProjectOverview.Popups;
    using ProjectOverview.Strings;
    using ProjectOverview.ToolTips;
    using FenveZa.Common.Utils;
    using Segments.Base;

    public class MismatchSegment : OverviewSegment
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This holds one entry per mismatch key, so segments that share a key overwrite each
        /// other.
        /// </summary>
        private readonly Dictionary<string, Mismatch> _mismatches;

        internal MismatchSegment()
        {
            _mismatches = new Dictionary<string, Mismatch>();
            Caption = SR.Mismatch_Status;
            IsVisible = false;
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DriveMismatch.png");
        }

        public string Header => Title;

        public Uri ImageUri { get; }

        /// <summary>
        /// Null entries are skipped, and the rest are ordered by MismatchOrder for display.
        /// </summary>
        public IEnumerable<Mismatch> SortedMismatches => _mismatches?.Values.Where(m => m != null).OrderBy(m => m.MismatchOrder);

        protected override string Title => SR.Mismatch_Status;

        internal virtual void UpdateMismatches(IDualOverviewSegment dualOverviewSegment)
        {
            var key = dualOverviewSegment.MismatchKey;

            if (dualOverviewSegment.Mismatch != null)
            {
                if (_mismatches.ContainsKey(key))
                {
                    Logger.Debug("Updating mismatch for " + key);
                }
                else
                {
                    Logger.Debug("Adding mismatch for " + key);
                }

                // The indexer adds a new key or replaces the existing entry.
                _mismatches[key] = dualOverviewSegment.Mismatch;
            }
            else
            {
                Logger.Debug("Removing mismatch for " + key);
                // Removing a key that is not present does nothing.
                _mismatches.Remove(key);
            }

            Refresh();
        }

        protected override void RefreshCaption()
        {}

        protected override void RefreshSundries()
        {
            // The badge is visible only while at least one mismatch is recorded.
            IsVisible = _mismatches.Any();
            // Views are told to read the sorted list again, because it is computed on every
            // access.
            RaisePropertyChanged("SortedMismatches");
        }

        protected override OverviewToolTip CreateToolTip()
        {
            // The mismatch tooltip is used only while mismatches exist; otherwise the base tooltip
            // is returned.
            if (_mismatches.Any())
            {
                return new GeneralToolTip(Title, SR.Mismatch_ToolTip);
            }
            else
            {
                return base.CreateToolTip();
            }
        }
    }
}
