/*
 * Transfer data for a drive that is already online: the original device is the online side and its
 * offline drive is the offline side. Finding the device and validating the connection always
 * succeed without doing any work. The parameter validation thread is recorded at construction, and
 * the inactivity check reads the DriveActive value from the online device itself.
 */
using System;
using System.Threading;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal class OnlineTransferData : DriveTransferData
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    public OnlineTransferData(IDevice originalDevice)
      : base(originalDevice)
    {
      // Unlike the offline variant, the thread is taken at construction, so the constructing
      // thread counts as the validation thread.
      ParameterValidationThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    internal override IDevice OnlineDevice
    {
      get
      {
        return OriginalDevice;
      }
    }

    internal override IDevice OfflineDevice
    {
      get
      {
        // An original that is not a drive yields null, which makes MergeProjectDriveJob fail its
        // offline drive check.
        if (OriginalDevice is IDrive)
        {
          return (OriginalDevice as IDrive).OfflineDrive;
        }

        Logger.Warn("Failed to find offline drive");
        return null;
      }
    }

    internal override IClassifier OnlineClassifier
    {
      get
      {
        return OriginalDevice.Classifier;
      }
    }

    internal override bool FindOnlineDevice()
    {
      Logger.Debug("Using original device as online device");
      return true;
    }

    internal override bool ValidateConnection()
    {
      Logger.Debug("Connection is valid because original device is already online");
      return true;
    }

    internal override bool ValidateDriveIsInactive()
    {
      return ValidateDriveIsInactive(OnlineDevice);
    }

    private static bool ValidateDriveIsInactive(IDevice onlineDrive)
    {
      Logger.Debug("Validating drive is inactive using online drive");

      var isDriveActive = true;

      try
      {
        var driveActiveParameter = onlineDrive.Parameter("DriveActive");

        if (driveActiveParameter == null)
        {
          Logger.Warn("Failed to find 'DriveActive' parameter in online drive");
          // A missing parameter is treated as inactive, giving true; an exception while reading
          // gives false.
          isDriveActive = false;
        }
        else
        {
          isDriveActive = driveActiveParameter.GetValue().AsBool;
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
