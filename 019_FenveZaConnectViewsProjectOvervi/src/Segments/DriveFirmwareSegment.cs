/*
 * Specialises the firmware segment for drives by taking the connected firmware value from a
 * ConnectedDriveFirmware property, read as an integer. Every other connected property type is
 * ignored.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;

namespace FenveZa.Connect.Views.ProjectOverview.Segments;

public class DriveFirmwareSegment : FirmwareSegment
{
    #region Properties

    protected override string Title => SR.DeviceProperty_FirmwareVersion;

    #endregion

    #region Constructor

    internal DriveFirmwareSegment() : base()
    {
    }

    #endregion

    #region Methods

    public override void UpdateConnectedValue(IConnectedProperty connectedProperty)
    {
        // A non-firmware property returns early and leaves the last connected value unchanged.
        if (connectedProperty is not ConnectedDriveFirmware connectedDriveFirmware)
        {
            return;
        }

        // The monitored value is stored as an int, so the version is held in whatever integer form
        // the drive reports it.
        ConnectedValue = connectedDriveFirmware.MonitoredValue.AsInt;
    }

    #endregion
}
