/*
 * Transfer data for a drive that starts offline: the original device is the offline side, and the
 * online side is looked up through the connected drive finder. FindOnlineDevice fills the
 * temporary online device, and ValidateConnection opens a locked online connection.
 * OnlineClassifier and ValidateDriveIsInactive read that connection, so ValidateConnection has to
 * run first. Dispose releases both temporary objects, which this class owns.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal class OfflineTransferData : DriveTransferData
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    [Import]
    private Lazy<IConnectedDriveFinder> _connectedDriveFinder;

    [Import]
    private IDeviceManager _deviceManager;

    private IDevice _tempConnectedDrive;
    private IConnection _tempOnlineConnection;

    public OfflineTransferData(IDevice originalDevice)
      : base(originalDevice)
    {
      AttributedModelServices.SatisfyImportsOnce(SystemInstances.MEFContainer, this);
    }

    internal override IDevice OnlineDevice
    {
      get
      {
        return _tempConnectedDrive;
      }
    }

    internal override IDevice OfflineDevice
    {
      get
      {
        return OriginalDevice;
      }
    }

    internal override IClassifier OnlineClassifier
    {
      get
      {
        // This is null until ValidateConnection succeeds; after that the classifier comes from the
        // device manager, using the connection's drive derivative and product type.
        if (_tempOnlineConnection != null)
        {
          return _deviceManager.GetSupportedDevice(_tempOnlineConnection.DeviceIdentification.DriveDerivative, _tempOnlineConnection.DeviceIdentification.ProductType);
        }

        return null;
      }
    }

    public override void Dispose()
    {
      Logger.Debug("Disposing of offline data");
      base.Dispose();

      if (_tempConnectedDrive != null)
      {
        Logger.Debug("Disposing of temporary online device");
        _tempConnectedDrive.Dispose();
      }

      if (_tempOnlineConnection is IDisposable)
      {
        Logger.Debug("Disposing of temporary connection");
        _tempOnlineConnection.Dispose();
      }
    }

    internal override bool FindOnlineDevice()
    {
      Logger.Debug("Finding online device");

      // Cleared first so that a failed or skipped search leaves no device from an earlier call.
      _tempConnectedDrive = null;

      if (_connectedDriveFinder != null)
      {
        Logger.Debug("Finding connected drive");
        _tempConnectedDrive = _connectedDriveFinder.Value.FindConnectedDrive(OriginalDevice, false);
        return _tempConnectedDrive != null;
      }

      return false;
    }

    internal override bool ValidateConnection()
    {
      Logger.Debug("Finding online connection");

      // Records the calling thread as the parameter validation thread before the connection is
      // opened.
      ParameterValidationThreadId = Thread.CurrentThread.ManagedThreadId;
      _tempOnlineConnection = null;

      if (_connectedDriveFinder != null)
      {
        _tempOnlineConnection = _connectedDriveFinder.Value.GetConnection(OriginalDevice, InitialConnectionState.OnlineLocked);
        return _tempOnlineConnection != null;
      }

      return false;
    }

    internal override bool ValidateDriveIsInactive()
    {
      return ValidateDriveIsInactive(_tempOnlineConnection, OfflineDevice);
    }

    private static bool ValidateDriveIsInactive(IConnection onlineConnection, IDevice offlineDrive)
    {
      Logger.Debug("Validating drive is inactive using online connection");

      var isDriveActive = true;

      try
      {
        // The parameter's menu and number come from the offline drive, while its value is read
        // live over the connection.
        var driveActiveParameter = offlineDrive.Parameter("DriveActive");

        if (driveActiveParameter == null)
        {
          Logger.Warn("Failed to find 'DriveActive' parameter in offline drive");
          // A missing parameter counts as inactive, so the method returns true. Any exception,
          // including one from reading through a missing connection, returns false.
          isDriveActive = false;
        }
        else
        {
          isDriveActive = onlineConnection.GetValue(driveActiveParameter.MenuNumber, driveActiveParameter.Number).AsBool;
        }
      }
      catch (Exception ex)
      {
        Logger.Warn(ex, "Failed to validate drive is inactive");
        return false;
      }

      var result = !isDriveActive;

      Logger.Debug("Result of validating drive is inactive: {0}", result);

      return result;
    }
  }
}
