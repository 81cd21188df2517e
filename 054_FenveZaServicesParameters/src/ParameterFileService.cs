using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Parameters.Strings;
using FenveZa.Slots;
using NLog;

namespace FenveZa.Services.Parameters
{
  /// <summary>
  /// Parameter file service to import and export .par/ctSoft drive parameter files.
  /// </summary>
  [Export(typeof(IParameterFileService))]
  public class ParameterFileService : IParameterFileService
  {
    private const string OpenParFileEditorCommandName = "Views.ParameterFileEditor.OpenFile";

    private const int ProductM200 = 259;
    private const int ProductM300 = 261;
    private const int ProductC200 = 264;
    private const int ProductC300 = 265;
    private const int ProductSiIoPlusV1 = 65745;
    private const int ProductSiIoPlusV2 = 65748;
    private const int MasterDeviceFamily = 500;

    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    // Set by ParseConversionResult when the user cancelled the last conversion.
    private bool _conversionCancelled;

    [Import]
    private Lazy<IDeviceManager> _deviceManager;
    
    /// <summary>
    /// Creates an empty parameter file.
    /// </summary>
    /// <returns>Returns an empty parameter file.</returns>
    public IParameterFile CreateEmptyParameterFile()
    {
      return new ParameterFile();
    }

    /// <summary>
    /// Determines whether the specified file is a valid parameter file.
    /// </summary>
    /// <param name="file">The file to check.</param>
    /// <returns>
    /// <c>true</c> if <paramref name="file"/> is a valid parameter file, otherwise; <c>false</c>.
    /// </returns>
    public bool IsValidParameterFile(string file)
    {
      return this.ParFileReader.Load(file) == ParameterFileStatus.LOADED;
    }

    /// <summary>
    /// Loads a parameter file.
    /// </summary>
    /// <param name="file">The path of the file to load.</param>
    /// <param name="allowLegacy">Whether legacy ctSoft/Orienter legacy parameter files are permitted to be loaded.</param>
    /// <param name="targetDrive">Target drive used to determine whether a file is a legacy parameter file (if it does not contain a ruleset
    /// or a parameter number).</param>
    /// <returns>Returns the parameter file for <paramref name="file"/>, or <c>null</c> if the file was not available or did not
    /// depict a valid parameter file.</returns>
    public IParameterFile LoadParameterFile(string file, bool allowLegacy = false, IDrive targetDrive = null)
    {
      return LoadParFile(file, targetDrive, allowLegacy);
    }

    /// <summary>
    /// Loads a parameter file into a device.
    /// </summary>
    /// <param name="file">The path of the file to load.</param>
    /// <param name="targetDevice">The device into which the parameter file should be loaded.</param>
    /// <param name="mergeOptions">Merge options for the load.</param>
    /// <param name="loadOptions">Options for the load.</param>
    /// <param name="errorMessage">If the load is Failed, this argument will contain a descriptive error message.</param>
    /// <returns>
    /// A load result, depicting the status of the load.
    /// </returns>
    /// <remarks>If <paramref name="file"/> is null, empty or does not exist, the user is asked to select a file.</remarks>
    public ParameterFileLoadResult LoadParameterFileIntoDevice(string file, IDevice targetDevice, MergeOptions mergeOptions, ParameterFileLoadOptions loadOptions, out string errorMessage)
    {
      // No parameter file specified. Open a file dialog to select a parameter file.
      if (string.IsNullOrEmpty(file) || Directory.Exists(file) || !File.Exists(file))
      {
        file = SelectParameterFile(targetDevice, file);
        if (string.IsNullOrEmpty(file))
        {
          errorMessage = string.Empty;
          return ParameterFileLoadResult.Cancelled;
        }
      }

      // Create the parameter file
      var parameterFile = new ParameterFile();
      var status = parameterFile.Load(file);

      // Handle legacy files separately.
      if (status == ParameterFileStatus.ERR_UNKNOWN_PARFILE_TYPE && !loadOptions.HasFlag(ParameterFileLoadOptions.ForbidLegacyFileLoad))
      {
        try
        {
          // Need to call the legacy loader and pass the additional load options.
          // Load the converted file
          IDrive targetDrive = targetDevice as IDrive;
          var sourceFile = AttemptToLoadCTSoftParameterFile(file, targetDrive);
          if (sourceFile != null)
          {
            parameterFile.Load(sourceFile.FullPath);
            status = parameterFile.Load(sourceFile.FullPath);
          }
          else
          {
            // The converter returning null covers both user cancellation and failures it has
            // already shown a dialog for, so all of these report Cancelled and no second dialog
            // appears.
            status = ParameterFileStatus.ERR_USER_CANCELLED;
          }
        }
        catch
        {
          status = ParameterFileStatus.ERR_UNKNOWN_PARFILE_TYPE;
        }
      }

      // If the parameter file failed to load then return the error.
      if (status != ParameterFileStatus.LOADED)
      {
        ParameterFileLoadResult failedResult;
        switch (status)
        {
          case ParameterFileStatus.ERR_FILE_NOT_FOUND:
            errorMessage = Strings.SR.ParameterFileStatusFileNotFound;
            failedResult = ParameterFileLoadResult.FileNotFound;
            break;
          case ParameterFileStatus.ERR_USER_CANCELLED:
            errorMessage = Strings.SR.ParFileLoadUserCancelled;
            failedResult = ParameterFileLoadResult.Cancelled;
            break;
          default:
            errorMessage = Strings.SR.ParameterFileStatusUnrecognisedFile;
            failedResult = ParameterFileLoadResult.InvalidParameterFile;
            break;
        }
        // Cancellation never shows an error dialog, even when ShowMessageDialogOnError is set.
        if (failedResult != ParameterFileLoadResult.Cancelled && loadOptions.HasFlag(ParameterFileLoadOptions.ShowMessageDialogOnError))
        {
          MessageDialog.Error(errorMessage);
        }
        return failedResult;
      }

      return LoadParameterFileIntoDevice(parameterFile, targetDevice, mergeOptions, loadOptions, out errorMessage);
    }

    /// <summary>
    /// Loads a parameter file into a device.
    /// </summary>
    /// <param name="file">The parameter file to load.</param>
    /// <param name="targetDevice">The device into which the parameter file should be loaded.</param>
    /// <param name="mergeOptions">Merge options for the load.</param>
    /// <param name="loadOptions">Options for the load.</param>
    /// <param name="errorMessage">If the load is Failed, this argument will contain a descriptive error message.</param>
    /// <returns>A load result, depicting the status of the load.</returns>
    public ParameterFileLoadResult LoadParameterFileIntoDevice(IParameterFile file, IDevice targetDevice, MergeOptions mergeOptions, ParameterFileLoadOptions loadOptions, out string errorMessage)
    {
      errorMessage = string.Empty;
      ParameterFileLoadResult loadResult;
      bool showErrorMessages = loadOptions.HasFlag(ParameterFileLoadOptions.ShowMessageDialogOnError);
      IDrive drive = targetDevice as IDrive;

      // An online drive with an offline copy is merged through that copy. Everything that follows,
      // including the conversion check, slot comparison, defaults and merge, then targets the
      // offline drive rather than the connected one.
      if (drive != null && drive.IsOnline && drive.OfflineDrive != null)
      {
        targetDevice = drive.OfflineDrive;
      }

      // Conversion, including M200/M300 to C200/C300 and SI-IO Plus V1 to V2, is skipped entirely
      // when legacy loads are forbidden. The unconverted file then goes straight to the
      // compatibility check.
      if (!loadOptions.HasFlag(ParameterFileLoadOptions.ForbidLegacyFileLoad))
      {
        string converterUserPrompt;
        if (this.RequiresConversion(file, targetDevice, out converterUserPrompt))
        {
          _conversionCancelled = false;
          file = this.Convert(file, targetDevice);

          // Convert returns null on failure or cancellation, and also when neither conversion
          // applies. Here it is only reached after RequiresConversion returned true. A cancelled
          // conversion reports Cancelled; a failure has already shown its own dialog, so it
          // reports Failed without another one.
          if (file == null)
          {
            if (_conversionCancelled)
            {
              errorMessage = string.Empty;
              return ParameterFileLoadResult.Cancelled;
            }
            errorMessage = Strings.SR.ParFileLoadConversionFailure;
            return ParameterFileLoadResult.Failed;
          }
        }
      }

      var deviceMergeManager = IoC.GetInstance<IDeviceMergeManager>();

      // Macro files and callers asking to ignore the classifier only require a family match; every
      // other file needs a full classifier match unless the file property below says otherwise.
      MergeDeviceTypeRestriction typeRestriction = (file.FileType == ParameterFileType.Macro || loadOptions.HasFlag(ParameterFileLoadOptions.IgnoreDeviceClassifier))
                                                        ? MergeDeviceTypeRestriction.Family
                                                        : MergeDeviceTypeRestriction.FullMatch;

      // A "ClassifierCheck" property stored in the file overrides the restriction chosen above.
      // Any value other than "Family", "Full" or "None", or an absent property, keeps the
      // restriction derived from the file type and load options.
      string classifierMatching = file.GetPropertyValue("ClassifierCheck", string.Empty);

      switch (classifierMatching)
      {
        case "Family":
          typeRestriction = MergeDeviceTypeRestriction.Family;
          break;
        case "Full":
          typeRestriction = MergeDeviceTypeRestriction.FullMatch;
          break;
        case "None":
          typeRestriction = MergeDeviceTypeRestriction.None;
          break;
      }

      MergeResults mergeResult = deviceMergeManager.CanMerge(targetDevice, file, typeRestriction);

      if (mergeResult == MergeResults.Ok)
      {
        // MergeOptions.None means the caller chose nothing. Factory files then load defaults and
        // set up slots, while other files merge only actual values. Both defaults allow devices
        // that already hold user parameters.
        if (mergeOptions == MergeOptions.None)
        {
          mergeOptions = file.FileType == ParameterFileType.Full
                           ? MergeOptions.DriveAndOptions
                           : MergeOptions.DriveAndMatchingOptions;
        }

        // An explicit load confirmation takes the place of the slot-change prompt. When
        // ConfirmOnLoad is set and the file has a path, slot differences are not listed. A file
        // without a path falls through to the slot check.
        if (loadOptions.HasFlag(ParameterFileLoadOptions.ConfirmOnLoad) && !string.IsNullOrEmpty(file.FullPath))
        {
          if (MessageDialog.YesNo(string.Format(Strings.SR.ParFileLoadConfirmQuestion, Path.GetFileName(file.FullPath), targetDevice.GetDisplayNameWithAddress())) != MessageBoxResult.Yes)
          {
            errorMessage = string.Empty;
            return ParameterFileLoadResult.Cancelled;
          }
        }
        else if (mergeOptions.HasFlag(MergeOptions.DriveAndOptions))
        {
          // check whether any slots will be removed
          string slotremovalmessage = "";
          // Slots are numbered from 1 up to the target's slot count. File slots numbered above
          // that count are never compared, so they raise no prompt.
          for (int slotNumber = 1; slotNumber <= targetDevice.Slots.Count(); slotNumber++)
          {
            var fileSlot = file.Slots.FirstOrDefault(slot => slot.SlotNumber == slotNumber);
            var targetSlot = targetDevice.Slot(slotNumber);

            // Each slot falls into one of three cases that warrant a warning: the file fills a
            // slot that is empty on the target, the file leaves empty a slot the target uses, or
            // both use the slot with different product codes.
            var slotEmpty = fileSlot != null && targetSlot.Status == SlotStatus.Empty;
            var incorrectType = fileSlot == null && targetSlot.Status == SlotStatus.Used;
            var wrongSlotDevice = fileSlot != null && targetSlot.Status == SlotStatus.Used && !(fileSlot.Classifier.Product.Value == targetSlot.Device.Classifier.Product.Value);

            if (slotEmpty || incorrectType || wrongSlotDevice)
            {
              if (targetSlot.Status == SlotStatus.Used)
              {
                // A software slot that is in use on the target but absent from the file is skipped
                // silently, so only hardware slot losses are reported.
                if (targetSlot.SlotType == SlotType.Software && fileSlot == null)
                {
                  continue;
                }


                slotremovalmessage += string.Format("\n" + Strings.SR.SlotInUse + " ", slotNumber, targetSlot.Device.Classifier.DeviceName);
              }
              else
              {
                slotremovalmessage += string.Format("\n" + Strings.SR.EmptySlot + " ", slotNumber);
              }

              slotremovalmessage += Strings.SR.Replaced + " ";
              if (fileSlot == null)
              {
                slotremovalmessage += Strings.SR.Empty;
              }
              else
              {
                slotremovalmessage += fileSlot.Classifier.DeviceName;
              }
            }
          }

          // The prompt is shown only if at least one slot line was built; declining returns
          // Cancelled with an empty message and leaves the device untouched.
          if (slotremovalmessage != "")
          {
            if (MessageDialog.YesNo(
                "" + Strings.SR.CurrentConfigOverwritten + slotremovalmessage + "\n\n" + Strings.SR.OkToContinue) !=
                MessageBoxResult.Yes)
            {
              errorMessage = string.Empty;
              return ParameterFileLoadResult.Cancelled;
            }
          }
        }

        // A "MergeFlags" property in the file replaces the merge options even when the caller
        // passed explicit ones. It is read after the slot confirmation, so the SetupSlots check
        // above uses the caller's or default options, not the file's. The value must parse as a
        // MergeOptions name; an empty or unparsable value is ignored.
        string mergeOptionsParameterValue = file.GetPropertyValue("MergeFlags", null);

        MergeOptions parsedMergeOptions;
        if (!string.IsNullOrEmpty(mergeOptionsParameterValue) && System.Enum.TryParse(mergeOptionsParameterValue, out parsedMergeOptions))
        {
          mergeOptions = parsedMergeOptions;
        }

        // Clear any slot data that belongs to the master device family.
        foreach (var slot in file.Slots.Where((t) => t.Classifier.Family.Value == MasterDeviceFamily))
        {
          ((IFileValueProvider)slot).Clear();
        }

        // Defaulting happens before the merge, so values from the file overwrite the defaults
        // rather than the other way round. Legacy files count as factory files for the conditional
        // variant.
        if (loadOptions.HasFlag(ParameterFileLoadOptions.LoadDefaultsAfterLoading))
        {
          targetDevice.Default(targetDevice.Region);
        }
        else if (loadOptions.HasFlag(ParameterFileLoadOptions.LoadDefaultsAfterLoadingIfFactoryFile))
        {
          if (file.FileType == ParameterFileType.Full || file.FileType == ParameterFileType.DifferenceFromDefault)
          {
            targetDevice.Default(targetDevice.Region);
          }
        }

        mergeResult = deviceMergeManager.Merge(mergeOptions, targetDevice, file, typeRestriction);


      }

      // When CanMerge did not report Compatible, the merge is skipped and that result is mapped
      // directly. After a merge, the merge's own result is mapped instead.
      switch (mergeResult)
      {
        case MergeResults.Ok:
          loadResult = ParameterFileLoadResult.Success;
          errorMessage = string.Empty;
          break;
        case MergeResults.DeviceMismatch:
          // A missing classifier or product on either side is filled with the user-cancelled text
          // so the format call never receives a null argument.
          errorMessage = string.Format(Strings.SR.ParFileLoadIncompatibleTargetDevice, targetDevice.Classifier?.Product?.ToString() ?? Strings.SR.ParFileLoadUserCancelled, file.Classifier?.Product?.ToString() ?? Strings.SR.ParFileLoadUserCancelled);
          loadResult = ParameterFileLoadResult.IncompatibleTarget;
          break;
        case MergeResults.SlotMismatch:
          errorMessage = string.Format(Strings.SR.ParFileLoadSlotMismatch);
          loadResult = ParameterFileLoadResult.SlotMismatch;
          break;
        default:
          errorMessage = Strings.SR.ParFileLoadGeneralFailure;
          loadResult = ParameterFileLoadResult.Failed;
          break;
      }

      if (loadResult != ParameterFileLoadResult.Success && showErrorMessages)
      {
        MessageDialog.Error(errorMessage, Strings.SR.ParFileLoadErrorTitle);
      }

      if (loadResult == ParameterFileLoadResult.Success && loadOptions.HasFlag(ParameterFileLoadOptions.ShowDialogOnLoadSuccess))
      {
        MessageDialog.Info(Strings.SR.ParFileLoadSuccess);
      }
      
      return loadResult;
    }

    /// <summary>
    /// Creates a device from a parameter file. Any slots in the parameter file will
    /// also be created as slot devices.
    /// </summary>
    /// <param name="parameterFilePath">The path to a parameter file.</param>
    /// <returns>A device depicted by the specified <paramref name="parameterFilePath"/> with slot devices, or null if an error occurred.</returns>
    /// <remarks>
    /// The specified parameter file is only inspected for the connection settings,
    /// classifier, and slot configuration. Parameters could then be retrieved from 
    /// a device after it is created.
    /// </remarks>
    public IDevice CreateDeviceFromParameterFile(string parameterFilePath)
    {
      // Load the parameter file
      IParameterFile parameterFile = LoadParFile(parameterFilePath);
      // A null from LoadParFile makes the whole method return null. A file with no classifier, or
      // one the device manager cannot create a drive for, also returns null.
      IDeviceConfiguration deviceConfiguration = parameterFile;

      if (deviceConfiguration != null)
      {
        Log.Debug("Creating device from parameter file " + parameterFile);

        // Create a base device
        IClassifier classifier = deviceConfiguration.Classifier;

        if (classifier != null)
        {
          var device = _deviceManager.Value.CreateDrive(classifier);

          if (device != null)
          {
            // Copy configuration details.
            device.Mode = deviceConfiguration.Mode;
            device.Region = deviceConfiguration.Region;

            IConnectionSettingsProvider connectionSettingsProvider = device as IConnectionSettingsProvider;
            if (connectionSettingsProvider != null)
            {
              connectionSettingsProvider.Settings.Address = parameterFile.CommsAddress;
              connectionSettingsProvider.Settings.BaudRate = parameterFile.CommsBaudRate;
            }

            // Copy device properties if there are any
            if (device is ISerializableItem)
            {
              // The device deserialises its own stored properties from the same file path after
              // mode, region and connection settings are copied.
              SerializationInfo info = new SerializationInfo() { BaseItem = parameterFile };
              ((ISerializableItem)device).Deserialise(info, parameterFilePath);
            }

            // Configure slots (software data only, no hardware)
            foreach (var slot in parameterFile.Slots)
            {
              // A slot whose classifier cannot produce a device is logged and skipped, so the
              // device is still returned with that slot left unset.
              this.SetSlotDevice(device, slot);
            }

            return device;
          }
        }
      }

      return null;       
    }

    private void SetSlotDevice(IDrive device, IFileSlotData slot)
    {
      var createdDevice = _deviceManager.Value.CreateBasicDevice(slot.Classifier);

      if (createdDevice == null)
      {
        Log.Error("Unable to get slot device classifier: " + slot.Classifier);
        return;
      }

      createdDevice.Mode = device.Mode;
      createdDevice.Region = device.Region;

      device.Slot(slot.SlotNumber).Device = createdDevice;
    }

    /// <summary>
    /// Creates a device from a parameter file. Any slots in the parameter file will
    /// also be created as slot devices.
    /// </summary>
    /// <param name="file">The path to a parameter file to create a device from.</param>
    /// <param name="parameterFile">A parameter file that represents the newly created device.</param>
    /// <returns>
    /// A device depicted by the specified <paramref name="file"/>, or null if an error occurred.
    /// </returns>
    /// <remarks>
    /// The specified parameter file is only inspected for the connection settings,
    /// classifier, and slot configuration. Parameters could then be retrieved from
    /// a device after it is created.
    /// </remarks>
    public IDevice CreateDeviceFromParameterFile(string file, out IParameterFile parameterFile)
    {
      IDevice device = this.CreateDeviceFromParameterFile(file);
      if (device != null)
      {
        // The file is loaded a second time here, giving the caller a separate instance from the
        // one used to build the device.
        parameterFile = this.LoadParFile(file);
        return device;
      }

      parameterFile = null;
      return device;
    }

    /// <summary>
    /// Creates a parameter file from the specified device.
    /// </summary>
    /// <param name="device">Device to create a parameter file from.</param>
    /// <returns>Returns a parameter file for the specified device.</returns>
    public IParameterFile CreateParameterFileFromDevice(IDevice device)
    {
      // A fresh file is created and initialised before parameters are copied, so no data from
      // earlier calls carries over.
      IParameterFile parameterFile = this.ParFileReader;
      parameterFile.Create();

      IModifiableParameterSet modifiableParameters = parameterFile;

      // Copy parameters to the parameter file
      // This is necessary so existing parameters are kept
      // in the parameter file.
      foreach (IParameter param in device.Parameters)
      {
        modifiableParameters.AddParameter(param);
      }

      // Set devices type & mode
      parameterFile.Classifier = device.Classifier;
      parameterFile.Mode = device.Mode;
      parameterFile.Model = device.Model;
      parameterFile.Region = device.Region;
      parameterFile.Language = device.Language;
      parameterFile.DisplayName = device.DisplayName;
      parameterFile.SerialNumber = device.SerialNumber;
      parameterFile.FirmwareVersion = device.FirmwareVersion;

      return parameterFile;
    }

    /// <summary>
    /// Whether the specified <paramref name="parameterFile"/> requires conversion before it can be merged
    /// to the target device.
    /// </summary>
    /// <param name="parameterFile">Parameter file to check.</param>
    /// <param name="targetDevice">Target device to check conversion for.</param>
    /// <param name="userPrompt">Suggested user prompt indicating the type of conversion being applied.</param>
    /// <returns>Returns whether the parameter file requires conversion before it can be merged onto the target device.</returns>
    public bool RequiresConversion(IParameterFile parameterFile, IDevice targetDevice, out string userPrompt)
    {
      userPrompt = null;

      if (targetDevice != null)
      {
        // The && binds tighter than ||. The result is true for an M200/M300 file going to a
        // C200/C300 drive, or for any SI-IO Plus V1 slot that meets V2 hardware, whatever the
        // drive product.
        if (parameterFile.Classifier.IsOneOf(ProductM200, ProductM300) && targetDevice.Classifier.IsOneOf(ProductC200, ProductC300)
          || IoModuleV1ToV2ConversionRequired(parameterFile, targetDevice))
        {
          userPrompt = string.Format(Strings.SR.ParameterFileConvertFromTo, parameterFile.Classifier.DeviceName, targetDevice.Classifier.DeviceName);
          return true;
        }
      }
      return false;
    }

    private bool IoModuleV1ToV2ConversionRequired(IParameterFile parameterFile, IDevice targetDevice)
    {
      // Only slots that are IFileSlotData are examined. A target slot with no device, or a file
      // slot without a classifier, never triggers conversion.
      foreach (var s in parameterFile.Slots)
      {
        if (s is IFileSlotData slot)
        {
          var parameterfileClassifier = slot.Classifier;
          var IoModuleSlotDevice = targetDevice.Slot(slot.SlotNumber);
          var TargetFileClassifier = IoModuleSlotDevice?.Device?.Classifier;

          if (parameterfileClassifier != null && TargetFileClassifier != null
              && parameterfileClassifier.IsOneOf(ProductSiIoPlusV1)
              && TargetFileClassifier.IsOneOf(ProductSiIoPlusV2))
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Converts a parameter file from M3xx to C2xx and SI-IO Plus V1 to SI-IO Plus V2.
    /// </summary>
    /// <param name="parameterFile">Parameter file to convert.</param>
    /// <param name="targetDevice">Target device the parameter file is being converted for.</param>
    /// <returns>Returns the converted parameter file, or <c>null</c> if no conversion applied or it failed.</returns>
    public IParameterFile Convert(IParameterFile parameterFile, IDevice targetDevice)
    {
      bool m200ToC200 = false;
      bool siIoConversion = false;

      // The drive conversion additionally requires the target to be an IDrive, which
      // RequiresConversion does not check. A non-drive M200 to C200 target therefore converts only
      // the SI-IO part, or returns null.
      if (targetDevice is IDrive
        && parameterFile.Classifier.IsOneOf(ProductM200, ProductM300)
        && targetDevice.Classifier.IsOneOf(ProductC200, ProductC300))
      {
        m200ToC200 = true;
      }

      if (IoModuleV1ToV2ConversionRequired(parameterFile, targetDevice))
      {
        siIoConversion = true;
      }

      if (m200ToC200)
      {
        // When both conversions apply, the drive conversion runs first and its output feeds the
        // SI-IO conversion. A null from the first step is returned without running the second.
        if (siIoConversion)
        {
          var m200toc200Converted = ConvertM200ToC200(parameterFile, targetDevice as IDrive);
          if (m200toc200Converted == null)
          {
            return null;
          }
          return ConvertSiIoPlusToV2(m200toc200Converted, targetDevice as IDrive);
        }
        else if (!siIoConversion)
        {
          return ConvertM200ToC200(parameterFile, targetDevice as IDrive);
        }
      }
      else if (siIoConversion)
      {
        return ConvertSiIoPlusToV2(parameterFile, targetDevice as IDrive);
      }

      return null;
    }

    /// <summary>
    /// Converts a parameter file from M200/M300 to C200/C300.
    /// </summary>
    /// <param name="paramFile">Parameter file to convert.</param>
    /// <param name="targetDrive">The drive the converted parameter file will be loaded into.</param>
    /// <returns>Returns the converted parameter file, or <c>null</c> if the conversion failed.</returns>
    protected IParameterFile ConvertM200ToC200(IParameterFile paramFile, IDrive targetDrive)
    {
      // Converters are found by exact name among all registered IParameterFileConverter instances.
      // If none matches, an error dialog is shown and null is returned.
      IParameterFileConverter converter = IoC.TryGetAllInstances<IParameterFileConverter>().FirstOrDefault(c => c.Name == "CONVERT_M200_M300_TO_C200_C300");

      if (converter == null)
      {
        MessageDialog.Error(Strings.SR.ParameterFileStatusFileNotFound, Strings.SR.ParameterFileStatusErrorDialogHeading);
        return null;
      }

      Log.Info("Converting parameter file from Unidrive M200/M300 to Commander C200/C300.");

      // Convert the parameter file.
      ParameterFileStatus status = converter.Convert(paramFile, targetDrive);

      return this.ParseConversionResult(converter, status);
    }

    /// <summary>
    /// Converts a parameter file from SI-IO Plus V1.xx to SI-IO Plus V2.xx.
    /// </summary>
    /// <param name="paramFile">Parameter file to convert.</param>
    /// <param name="targetDrive">The drive the converted parameter file will be loaded into.</param>
    /// <returns>Returns the converted parameter file, or <c>null</c> if the conversion failed.</returns>
    protected IParameterFile ConvertSiIoPlusToV2(IParameterFile paramFile, IDrive targetDrive)
    {
      IParameterFileConverter converter = IoC.TryGetAllInstances<IParameterFileConverter>().FirstOrDefault(c => c.Name == "CONVERT_SI-IO_V1_TO_SI-IO_V2");

      if (converter == null)
      {
        MessageDialog.Error(Strings.SR.ParameterFileStatusFileNotFound, Strings.SR.ParameterFileStatusErrorDialogHeading);
        return null;
      }

      Log.Info("Converting SI-IO Plus module to V2.");

      // Convert the parameter file.
      ParameterFileStatus status = converter.Convert(paramFile, targetDrive);

      return this.ParseConversionResult(converter, status);
    }

    /// <summary>
    /// Tries to load a legacy ctSoft parameter file using the ctSoft conversion rules.
    /// </summary>
    /// <param name="paramFilePath">Path to the legacy parameter file.</param>
    /// <param name="drv">The target the legacy parameter file is to be loaded into.</param>
    /// <returns>Returns a parameter file if the conversion was successful.</returns>
    protected IParameterFile AttemptToLoadCTSoftParameterFile(string paramFilePath, IDrive drv)
    {
      IParameterFileConverter converter = IoC.TryGetAllInstances<IParameterFileConverter>().FirstOrDefault(c => c.Name == "CONVERT_SP_SK_TO_GT8_OLY");

      if (converter == null)
      {
        MessageDialog.Error(Strings.SR.ParameterFileStatusFileNotFound, Strings.SR.ParameterFileStatusErrorDialogHeading);
        return null;
      }

      // Convert the parameter file.
      ParameterFileStatus status = converter.Convert(paramFilePath, drv);

      return this.ParseConversionResult(converter, status);
    }

    /// <summary>
    /// Only LOADED yields a file. User cancellation returns null silently, and every other status
    /// shows its own error dialog before returning null. Callers must not show a second error for a
    /// null result.
    /// </summary>
    private IParameterFile ParseConversionResult(IParameterFileConverter pf, ParameterFileStatus fileStatus)
    {
      IParameterFile convertedParFile = null;
      _conversionCancelled = fileStatus == ParameterFileStatus.ERR_USER_CANCELLED;
      switch (fileStatus)
      {
        case ParameterFileStatus.LOADED:
          convertedParFile = pf.ConvertedParameterFile;
          break;

        case ParameterFileStatus.ERR_USER_CANCELLED:
          // Ignored - don't report that the file could not be loaded
          break;

        case ParameterFileStatus.ERR_UNRECOGNISED_DRIVE_MODEL:
          MessageDialog.Error(Strings.SR.ParameterFileStatusUnrecognisedDriveModel, Strings.SR.ParameterFileStatusErrorDialogHeading);
          break;

        case ParameterFileStatus.ERR_UNRECOGNISED_DRIVE_TYPE:
          MessageDialog.Error(Strings.SR.ParameterFileStatusUnrecognisedDriveType, Strings.SR.ParameterFileStatusErrorDialogHeading);
          break;

        case ParameterFileStatus.ERR_UNRECOGNISED_FILE_TYPE:
          MessageDialog.Error(Strings.SR.ParameterFileUnrecognisedCtSoftParfile, Strings.SR.ParameterFileStatusErrorDialogHeading);
          break;

        case ParameterFileStatus.ERR_MISSING_CONVERT_RULES_FILE:
          MessageDialog.Error(Strings.SR.ParameterFileStatusMissingConvertRulesFile, Strings.SR.ParameterFileStatusErrorDialogHeading);
          break;

        case ParameterFileStatus.ERR_MISSING_PARAMETER_NO:
          MessageDialog.Error(Strings.SR.ParameterFileStatusMissingParamNo, Strings.SR.ParameterFileStatusErrorDialogHeading);
          break;

        case ParameterFileStatus.ERR_UNKNOWN_PARFILE_TYPE:
          MessageDialog.Error(Strings.SR.ParameterFileStatusUnrecognisedFile, Strings.SR.ParameterFileStatusErrorDialogHeading);
          break;

        default:
          MessageDialog.Error(Strings.SR.ParameterFileStatusFileNotFound, Strings.SR.ParameterFileStatusErrorDialogHeading);
          break;
      }
      return convertedParFile;
    }

    /// <summary>
    /// Without legacy support the file is returned even when Load failed, so a caller checking for
    /// null sees every path as valid. With legacy support, failures
    /// return null and convertible files come back converted.
    /// </summary>
    private IParameterFile LoadParFile(string path, IDrive drv = null, bool allowLegacy = false)
    {
      if(!allowLegacy)
      {
        var file = this.ParFileReader;
        file.Load(path);
        return file;
      }
      else
      {
        return this.CreateSourceParameterFile(path, drv);
      }
    }

    /// <summary>
    /// This property returns an uninitialized parameter file.
    /// </summary>
    private IParameterFile ParFileReader => this.CreateEmptyParameterFile();

    /// <summary>
    /// Creates a new parameter file.
    /// </summary>
    /// <param name="originalParameterFilePath">File path of source parameter 
    /// file that is being used to create a new one.</param>
    /// <param name="drv">The drive that the ParameterFile is to be loaded into.</param>
    protected IParameterFile CreateSourceParameterFile(string originalParameterFilePath, IDrive drv = null)
    {
      // Create source parameter file object
      var sourceParFile = this.ParFileReader;

      // Load source file
      var parFileLoadStatus = sourceParFile.Load(originalParameterFilePath);

      // Convert if needed
      if (parFileLoadStatus != ParameterFileStatus.ERR_UNKNOWN_PARFILE_TYPE)
      {
        if (parFileLoadStatus == ParameterFileStatus.LOADED)
        {
          string prompt;

          if (this.RequiresConversion(sourceParFile, drv, out prompt))
          {
            return this.Convert(sourceParFile, drv);
          }

          return sourceParFile;
        }
      }
      else
      {
        return this.AttemptToLoadCTSoftParameterFile(originalParameterFilePath, drv);
      }

      return null;
    }

    /// <summary>
    /// Prompts for a user to select a parameter file to import.
    /// </summary>
    /// <param name="drv">Target device used to get the folder location for filter name.</param>
    /// <param name="initialDirectory">Directory for relative path to file, if blank current directory will be used.</param>
    /// <returns>Filepath selected by user.</returns>
    private string SelectParameterFile(IDevice drv, string initialDirectory = null)
    {
      string filter = ParameterFileExtensions.AllParameterFilesFilterText + ";" + ParameterFileExtensions.LegacyParameterFilesFilter;

      // Allow the user to select their own file.
      var dialog = new Microsoft.Win32.OpenFileDialog
      {
        Filter = filter
      };

      CTItem cItem = drv as CTItem;

      var pathHelper = IoC.GetInstance<IFilestorePathHelper>();
      if (pathHelper != null && cItem != null)
      {
        // An explicit initial directory wins. Otherwise the last path remembered for the parameter
        // store of this item is used, and without a path helper or CTItem the desktop is used.
        dialog.InitialDirectory = string.IsNullOrEmpty(initialDirectory) ? pathHelper.GetLastPath(FileStoreIdentifiers.ParameterFileStore, cItem) : initialDirectory;

        // Add some custom places to the save dialog to quickly get to the parameter and macro folders.
        var parameterFolderPath = pathHelper.GetFilestorePath(FileStoreIdentifiers.ParameterFileStore, cItem);
        var macroFolderPath = pathHelper.GetFilestorePath(FileStoreIdentifiers.MacroFileStore, cItem);

        if (!string.IsNullOrEmpty(parameterFolderPath))
        {
          dialog.CustomPlaces.Add(new Microsoft.Win32.FileDialogCustomPlace(parameterFolderPath));
        }

        if (!string.IsNullOrEmpty(macroFolderPath))
        {
          dialog.CustomPlaces.Add(new Microsoft.Win32.FileDialogCustomPlace(macroFolderPath));
        }
      }
      else
      {
        dialog.InitialDirectory = string.IsNullOrEmpty(initialDirectory) ? Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : initialDirectory;
      }

      bool? result = dialog.ShowDialog();
      if (result.HasValue && result.Value)
      {
        // Save the path the user selected.
        var fileStore = string.Equals(ParameterFileExtensions.MacroParameterFile, Path.GetExtension(dialog.FileName), StringComparison.InvariantCultureIgnoreCase) ?
                          FileStoreIdentifiers.MacroFileStore : FileStoreIdentifiers.ParameterFileStore;

        if (pathHelper != null)
        {
          pathHelper.SetLastPath(fileStore, cItem, Path.GetDirectoryName(dialog.FileName));
        }

        return dialog.FileName;
      }

      // Closing or cancelling the dialog returns null, which the caller reports as Cancelled.
      return null;
    }
  }
}
