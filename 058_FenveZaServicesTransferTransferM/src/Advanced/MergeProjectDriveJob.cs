/*
 * Merges the uploaded temporary parameter file into the offline drive's parameter archive and
 * saves it. ContinueJob first checks that the archive exists, that the offline device is a drive
 * and that the merge is allowed under the drive-to-archive restriction, and fails the job
 * otherwise. It then aligns custom menus, detaches the drive's value providers, merges, saves and
 * reattaches. A failed merge reports Warning and reattaches the archive without saving it.
 */
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Transfers;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal class MergeProjectDriveJob : MergeFinalisationJob
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    [Import]
    private IDeviceMergeManager _mergeManager;

    internal MergeProjectDriveJob(DriveTransferData driveTransferData, IParameterFile tempParameterFile)
      : base(driveTransferData, tempParameterFile)
    {
      Title = Strings.SR.MergeProjectDriveTitle;
    }

    protected override void ContinueJob()
    {
      var offlineParamFile = DriveTransferData.GetOfflineDriveAsParameterFile();

      if (offlineParamFile == null)
      {
        Logger.Warn("Failed to find offline parameter file");
        AddTransferResultItem(TransferResult.Failed, ValueStatus.ClassificationError, Strings.SR.FailedToMergeParameters);
        Finish(TransferResult.Failed);
        return;
      }

      if (!(DriveTransferData.OfflineDevice is IDrive offlineDevice))
      {
        Logger.Warn("Failed to find offline drive");
        AddTransferResultItem(TransferResult.Failed, ValueStatus.ClassificationError, Strings.SR.FailedToMergeParameters);
        Finish(TransferResult.Failed);
        return;
      }

      if (_mergeManager.CanMerge(TempParameterFile, offlineParamFile, MergeDeviceTypeRestriction.DriveToArchive) !=
          MergeResults.Success)
      {
        Logger.Warn("Cannot merge parameters");
        AddTransferResultItem(TransferResult.Failed, ValueStatus.ClassificationError, Strings.SR.FailedToMergeParameters,
          offlineDevice);
        Finish(TransferResult.Failed);
        return;
      }

      // Custom menu work runs while the archive is still attached, and it may change both the
      // uploaded file and the project archive.
      AddCustomMenus(TempParameterFile, offlineParamFile);

      // The archive is detached for the merge and save; both exit paths below call
      // OpenValueProvider to reattach it.
      offlineDevice.DetachValueProviders(false);

      Logger.Debug("Merging parameters in drive and slots");

      if (_mergeManager.Merge(MergeOptions.DriveUserCustomisedCustomMenusIfDefined | MergeOptions.DriveSelfOptions, offlineParamFile, TempParameterFile,
            MergeDeviceTypeRestriction.DriveToArchive) != MergeResults.Success)
      {
        Logger.Warn(
          "Failed to merge uploaded data into the drive valueprovider - the VP could be in a unknown state");
        AddTransferResultItem(TransferResult.Warning, ValueStatus.ClassificationError, Strings.SR.FailedToMergeParameters,
          offlineDevice);
        // This reattaches without calling Save, so the possibly partly merged archive is not
        // saved.
        offlineDevice.OpenValueProvider(offlineParamFile);
        Finish(TransferResult.Warning);
        return;
      }

      Logger.Debug("Saving offline parameter file");
      offlineParamFile.Save();

      offlineDevice.OpenValueProvider(offlineParamFile);

      Finish(TransferResult.Succeeded);
    }

    private void AddCustomMenus(IParameterFile uploadedParameterFile, IParameterFile projectParameterFile)
    {
      // With a live communications value provider on the original device, its menus go straight
      // into the uploaded file and only drive-level menus are cleaned in the archive. Otherwise
      // the archive's menus pass through the online device and a reconciler first.
      if (DriveTransferData.GetOriginalDriveItem() is IDevice driveDevice && driveDevice.ValueProvider is ICommsValueProvider)
      {
        // Add custom menus to project parameter archive
        _mergeManager.MergeCustomMenus(uploadedParameterFile, driveDevice,
          MergeOptions.DriveSlotIdentifiers | MergeOptions.DriveSelfOptions);
        RemoveUndefinedCustomMenus(driveDevice, projectParameterFile);
        return;
      }

      var onlineDevice = DriveTransferData.OnlineDevice;

      // Copy custom menus from project file
      _mergeManager.MergeCustomMenus(onlineDevice, projectParameterFile, MergeOptions.DriveSelfOptions);

      // Reconcile custom menus
      var customMenuReconciler = IoC.TryGetInstance<ICustomMenuReconciler>();

      // If no reconciler is registered or Reconcile returns false, nothing more is changed here,
      // although the online device has already received the archive's menus.
      if (customMenuReconciler != null && customMenuReconciler.Reconcile(onlineDevice, onlineDevice))
      {
        // Copy reconciled custom menu set to project file
        _mergeManager.MergeCustomMenus(uploadedParameterFile, onlineDevice,
          MergeOptions.DriveSlotIdentifiers | MergeOptions.DriveSelfOptions);
        RemoveUndefinedCustomMenusFromDriveAndSlots(onlineDevice, projectParameterFile);
      }
    }

    private void RemoveUndefinedCustomMenusFromDriveAndSlots(IDevice onlineDevice, IParameterFile projectParamFile)
    {
      // Remove undefined custom menus from project file
      RemoveUndefinedCustomMenus(onlineDevice, projectParamFile);

      foreach (var slot in onlineDevice.Slots)
      {
        // A slot is cleaned only when the archive has a file value provider for that slot number
        // and the online slot holds a device.
        if (projectParamFile.GetSlotValueProvider(slot.Number) is IFileValueProvider fileValueProvider &&
            slot.Device != null)
        {
          RemoveUndefinedCustomMenus(slot.Device, fileValueProvider);
        }
      }
    }

    private void RemoveUndefinedCustomMenus(IDevice device, IFileValueProvider file)
    {
      // Clears an archive menu the user customised when the device has the same menu as
      // customisable but not customised. For example, if device menu 5 is uncustomised and archive
      // menu 5 is customised, archive menu 5 is cleared; a missing or uncustomised archive menu is
      // left alone.
      foreach (var filteredMenu in device.Menus.Where(menu => menu.IsCustomisable && !menu.IsUserCustomised))
      {
        var matchingMenu = file.Menu(filteredMenu.Number);

        if (matchingMenu != null && matchingMenu.IsUserCustomised)
        {
          file.ClearMenu(matchingMenu.Number);
        }
      }
    }
  }
}
