/*
 * Provides a hidden-by-default warning segment with a fixed caption and image, which appears only
 * when its address is shared by more than one drive and comms are active. The address comes from
 * the drive's connection settings through UpdateOfflineValue. The count is set from outside
 * through DriveCount; both paths call Refresh. The tooltip names the address and the number of
 * drives using it.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.Extensions;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class DuplicateAddressSegment : OverviewSegment, IOfflineSegment<CommsAddress>
{
    #region Fields

    private int _driveCount;

    #endregion

    #region Properties

    public CommsAddress OfflineValue { get; private set; }

    /// <summary>
    /// Fixed at construction, so it never changes for the life of the segment.
    /// </summary>
    public Uri ImageUri { get; }

    internal int DriveCount
    {
        get => _driveCount;
        set
        {
            if (_driveCount == value)
            {
                return;
            }

            // Equal values return early, so only a real change in the count triggers a refresh.
            _driveCount = value;
            Refresh();
        }
    }

    protected override string Title => SR.CommsAddress_DuplicateAddress;

    #endregion

    #region Constructor

    internal DuplicateAddressSegment() : base()
    {
        // The caption is set once here; RefreshCaption below is empty, so refreshes never replace
        // it.
        Caption = SR.CommsAddress_DuplicateAddress;
        IsVisible = false;
        ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DuplicateAddress.png");
    }

    #endregion

    #region Methods

    protected override void RefreshCaption()
    {
    }

    protected override void RefreshSundries()
    {
        // Both conditions are needed: with 3 drives but no active comms the warning stays hidden.
        IsVisible = DriveCount > 1 && HasActiveComms;
    }

    protected override string CreateToolTipMessage()
    {
        // The address part uses the address's display form without the slot, or null when there is
        // no address. A count of 0 or 1 gives no tooltip text.
        return DriveCount > 1 ? SR.CommsAddress_DuplicateAddress_ToolTip.FormatSafely("comms address tooltip in CommsAddressSegment",
                                                                                      "The comms address {0} is used by {1} drives in this project.",
                                                                                      OfflineValue?.DisplayStringNoSlot, DriveCount) : null;
    }

    public void UpdateOfflineValue(IDrive offlineDrive)
    {
        OfflineValue = offlineDrive.ConnectionSettings.Address;
        Refresh();
    }

    #endregion
}
