/*
 * Saves the uploaded temporary parameter file as a new file in the folder last used for the
 * original drive item, after merging drive and slot caption overrides and, when reconciled, custom
 * menus into it. ContinueJob runs the steps in order: it finds and checks the folder, merges,
 * saves, adds the file to the parameter file store and remembers the folder. A missing folder or a
 * failed save ends the job as Failed, while a failed merge only lowers the result to Warning.
 * Without an online device or an original item it does nothing and reports Succeeded.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.Common.Devices;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files.Filestore;
using FenveZa.Transfers;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal class MergeNewParameterFileJob : MergeFinalisationJob
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// This holds a file name only; it is joined to the remembered folder path to give the save
    /// destination.
    /// </summary>
    private readonly string _targetParameterFilename;

    [Import]
    private IDeviceMergeManager _mergeManager;

    [Import]
    private ITransferFileSaver _transferFileSaver;

    [Import]
    private IFilestorePathHelper _filestorePathHelper;

    internal MergeNewParameterFileJob(DriveTransferData driveTransferData, IParameterFile tempParameterFile,
      string targetParameterFilename)
      : base(driveTransferData, tempParameterFile)
    {
      _targetParameterFilename = targetParameterFilename;
      Title = Strings.SR.MergeNewParameterFileTitle;
    }

    protected override void ContinueJob()
    {
      var originalEntity = DriveTransferData.GetOriginalDriveItem();
      var captionFailure = false;

      // Both are needed to find the folder and to merge. If either is null the whole block is
      // skipped, and since captionFailure stays false the job succeeds.
      if (DriveTransferData.OnlineDevice != null && originalEntity != null)
      {
        var directoryPath = _filestorePathHelper.GetLastPath(FileStoreIdentifiers.ParameterFileStore, originalEntity);

        if (!ValidateDirectoryPath(directoryPath))
        {
          Finish(TransferResult.Failed);
          return;
        }

        var destinationFilePath = Path.Combine(directoryPath, _targetParameterFilename);

        // A merge failure is remembered rather than ending the job, so the file is still saved and
        // the result later becomes Warning.
        captionFailure = !MergeCaptionOverrides();

        if (!SaveParameterFile(destinationFilePath))
        {
          Finish(TransferResult.Failed);
          return;
        }

        // Store combined parameter file as transfer file
        _transferFileSaver.TryAddFileToFilestore(FileStoreIdentifiers.ParameterFileStore,
          DriveTransferData.OfflineDevice, TempParameterFile.FullPath);
        // Stores the folder of the saved file as the new last path, which GetLastPath returns at
        // the start of the next run for this item.
        _filestorePathHelper.SetLastPath(FileStoreIdentifiers.ParameterFileStore, originalEntity,
          Path.GetDirectoryName(destinationFilePath));
      }

      if (captionFailure)
      {
        Finish(TransferResult.Warning);
        return;
      }

      Finish(TransferResult.Succeeded);
    }

    private bool ValidateDirectoryPath(string directoryPath)
    {
      if (string.IsNullOrEmpty(directoryPath))
      {
        Logger.Warn("Failed to find folder path for storing parameter files");
        AddTransferResultItem(TransferResult.Failed, ValueStatus.ClassificationError,
          Strings.SR.FailedToSaveParameterFile, DriveTransferData.OnlineDevice);
        return false;
      }

      return true;
    }

    private bool MergeCaptionOverrides()
    {
      Logger.Debug("Merging parameters in drive and option modules");

      var mergeSucceeded = true;

      // Slot identifiers and slot caption overrides are always kept. The option that preserves
      // user-customised menus is added only when AddCustomMenus did not reconcile, for example
      // when there is no reconciler or the original is not online.
      var options = MergeOptions.DriveSlotIdentifiers | MergeOptions.SlotUserCaptionOverrides;

      if (!AddCustomMenus())
      {
        // If we aren't copying custom menus, preserve any custom menus in the target that may exist.
        options |= MergeOptions.DriveUserCustomisedCustomMenusIfDefined;
      }

      if (_mergeManager.Merge(TempParameterFile, DriveTransferData.OnlineDevice, options) !=
          MergeResults.Success)
      {
        Logger.Warn("Failed to merge parameters in drive");
        AddTransferResultItem(TransferResult.Warning, ValueStatus.ClassificationError,
          Strings.SR.FailedToCopyCaptions, DriveTransferData.OnlineDevice);
        mergeSucceeded = false;
      }

      // Failures do not stop the loop, so every slot with a device is attempted. One failed slot
      // adds one warning item and makes the method return false.
      foreach (var slot in DriveTransferData.OnlineDevice.Slots)
      {
        if (slot.Device != null)
        {
          Logger.Debug("Merging parameters in slot {0}", slot.Number);

          if (_mergeManager.Merge(TempParameterFile.Slot(slot.Number), slot.Device, options) !=
              MergeResults.Success)
          {
            Logger.Warn("Failed to merge parameters in option module");
            AddTransferResultItem(TransferResult.Warning, ValueStatus.ClassificationError,
              Strings.SR.FailedToCopyCaptions, slot.Device);
            mergeSucceeded = false;
          }
        }
      }

      return mergeSucceeded;
    }

    private bool SaveParameterFile(string destinationFilePath)
    {
      Logger.Debug("Saving parameter file to '{0}'", destinationFilePath);

      // Any exception from SaveAs becomes a Failed result item and a false return, so ContinueJob
      // ends the job instead of throwing.
      try
      {
        TempParameterFile.SaveAs(destinationFilePath);
      }
      catch (Exception ex)
      {
        Logger.Warn(ex, "Failed to save parameter file");
        AddTransferResultItem(TransferResult.Failed, ValueStatus.ClassificationError,
          Strings.SR.FailedToSaveParameterFile, DriveTransferData.OnlineDevice);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns true only when the original item is an online device, the offline device exists and
    /// a registered reconciler reports success. In that case the project file's menus are copied
    /// into the online device, reconciled there, then copied into the temporary file.
    /// </summary>
    private bool AddCustomMenus()
    {
      var customMenuReconciled = false;

      if (DriveTransferData.GetOriginalDriveItem() is IDevice originalDevice)
      {
        if (originalDevice.OnlineState == OnlineState.Online && DriveTransferData.OfflineDevice != null)
        {
          // Copy custom menus from project file
          var onlineDevice = DriveTransferData.OnlineDevice;

          _mergeManager.MergeCustomMenus(onlineDevice, DriveTransferData.OfflineDevice.ValueProvider as IFileValueProvider, MergeOptions.DriveSelfOptions);

          // Reconcile custom menus
          var customMenuReconciler = IoC.TryGetInstance<ICustomMenuReconciler>();

          if (customMenuReconciler != null && customMenuReconciler.Reconcile(onlineDevice, onlineDevice))
          {
            // Copy reconciled custom menu set to project file
            _mergeManager.MergeCustomMenus(TempParameterFile, onlineDevice, MergeOptions.DriveSlotIdentifiers | MergeOptions.DriveSelfOptions);
            customMenuReconciled = true;
          }
        }
      }

      return customMenuReconciled;
    }
  }
}
