/*
 * Shows a drive's configured comms address as a segment caption, and keeps a count of drives that
 * share that address so the tooltip can warn about duplicates. The address arrives through
 * UpdateOfflineValue, which reads it from the drive's connection settings. The count is pushed in
 * from outside through DriveCount. Both paths call Refresh, and the two overrides here supply the
 * caption and tooltip text to the base segment.
 */
using FenveZa.Connect.Views.ProjectOverview.Extensions;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Connection;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class AddressSegment : OverviewSegment, IOfflineSegment<CommsAddress>
{
    #region Fields

    /// <summary>
    /// Number of drives in the project that use this address; it starts at 0 until set.
    /// </summary>
    private int _driveCount;

    #endregion

    #region Properties

    public CommsAddress OfflineValue { get; private set; }

    internal int DriveCount
    {
        get => _driveCount;
        // An equal value returns early, so setting the same count again writes no trace entry and
        // causes no refresh.
        set
        {
            if (_driveCount == value)
            {
                return;
            }

            Logger.Trace($"Changing drive count from {_driveCount} to {value} for {Caption}.");
            _driveCount = value;
            Refresh();
        }
    }

    protected override string Title => SR.DriveProperty_CommsAddress;

    #endregion

    #region Constructor

    internal AddressSegment() : base()
    {
    }

    #endregion

    #region Methods

    protected override void RefreshCaption()
    {
        // The address is shown without its slot part; a drive with no address gives a null
        // caption.
        Caption = OfflineValue?.DisplayStringNoSlot;
    }

    protected override string CreateToolTipMessage()
    {
        // Only a count above one produces text. For example, a count of 3 fills the message with
        // this caption and 3. A count of 0 or 1 returns null, so no duplicate warning appears.
        return DriveCount > 1 ? SR.CommsAddress_DuplicateAddress_ToolTip.FormatSafely("comms address tooltip in CommsAddressSegment",
                                                                                      "The comms address {0} is used by {1} drives in this project.",
                                                                                      Caption, DriveCount) : null;
    }

    public void UpdateOfflineValue(IDrive offlineDrive)
    {
        // Refreshes straight away, so the caption follows the new address without a separate call.
        OfflineValue = offlineDrive.ConnectionSettings.Address;
        Refresh();
    }

    #endregion

    #region Logging

    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    #endregion
}
