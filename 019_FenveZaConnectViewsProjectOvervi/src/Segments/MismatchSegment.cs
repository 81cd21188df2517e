/*
 * Collects the current mismatches reported by dual overview segments and shows one warning segment
 * while any exist. Each reporting segment owns one entry under its MismatchKey. Reporting a
 * mismatch adds or replaces that entry, and reporting none removes it. After each change, Refresh
 * updates visibility, the sorted list exposed to the view and the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.Popups;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connect.Views.ProjectOverview.ToolTips;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class MismatchSegment : OverviewSegment
{
    #region Fields

    /// <summary>
    /// Keyed by each segment's MismatchKey, so a segment that reports twice replaces its earlier
    /// entry instead of adding a second one.
    /// </summary>
    private readonly Dictionary<string, Mismatch> _mismatches;

    #endregion

    #region Properties

    public string Header => Title;

    public Uri ImageUri { get; }

    /// <summary>
    /// Null entries are skipped and the rest are ordered by MismatchOrder. The list is computed on
    /// each read, so it must be announced through RaisePropertyChanged.
    /// </summary>
    public IEnumerable<Mismatch> SortedMismatches => _mismatches?.Values.Where(m => m != null).OrderBy(m => m.MismatchOrder);

    protected override string Title => SR.Mismatch_Status;

    #endregion

    #region Constructor

    internal MismatchSegment() : base()
    {
        _mismatches = new Dictionary<string, Mismatch>();
        Caption = SR.Mismatch_Status;
        // Starts hidden; RefreshSundries shows it once the first mismatch is recorded.
        IsVisible = false;
        ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DriveMismatch.png");
    }

    #endregion

    #region Methods

    internal virtual void UpdateMismatches(IDualOverviewSegment dualOverviewSegment)
    {
        var mismatchKey = dualOverviewSegment.MismatchKey;

        if (dualOverviewSegment.Mismatch != null)
        {
            if (_mismatches.ContainsKey(mismatchKey))
            {
                Logger.Debug("Updating mismatch for " + mismatchKey);
            }
            else
            {
                Logger.Debug("Adding mismatch for " + mismatchKey);
            }

            // The indexer adds a new key or replaces the existing value, which the two log
            // branches above distinguish.
            _mismatches[mismatchKey] = dualOverviewSegment.Mismatch;
        }
        else
        {
            Logger.Debug("Removing mismatch for " + mismatchKey);
            // Removing a key that is not present does nothing, so clearing an already clear
            // segment is harmless.
            _mismatches.Remove(mismatchKey);
        }

        Refresh();
    }

    protected override void RefreshCaption()
    {
    }

    protected override void RefreshSundries()
    {
        IsVisible = _mismatches.Any();
        // Raised on every refresh because SortedMismatches has no setter that could announce its
        // own changes.
        RaisePropertyChanged(nameof(SortedMismatches));
    }

    protected override OverviewToolTip CreateToolTip()
    {
        // With no mismatches, the base tooltip is used instead of the mismatch explanation.
        return _mismatches.Any() ? new GeneralToolTip(Title, SR.Mismatch_ToolTip) : base.CreateToolTip();
    }
    #endregion

    #region Logging

    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    #endregion
}
