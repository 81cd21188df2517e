/*
 * A drive and slot shown as a possible partner for importing or exporting a safety configuration,
 * together with its compatibility, selection and transport status. Selecting a transportable item
 * moves its status between NotUpdated and Ready. Process then copies parameters and safety
 * metadata between this item and a CurrentConfig in the requested direction and saves the target
 * drive. A successful copy sets the status to Completed, which disables further transport and
 * clears the selection, while a failure sets Failed.
 */
using System;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Options.OptionViewCommon;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ImportExport
{
  /// <summary>
  /// Extends CurrentConfig with a CanBeTransported member.
  /// </summary>
  public class PairedConfig : CurrentConfig
  {
    #region Fields

    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    #region Updatable properties

    private TransportStatus _transportStatus;
    private bool _isSelected;
    private bool _isVisible;

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// An existing module is compatible only when the derivative matches, and incompatible items
    /// start Disabled and cannot be transported.
    /// </summary>
    internal PairedConfig(IOption safetyOption, SourceTargetCompatibility compatibility) : base(safetyOption)
    {
      Compatibility = compatibility;
      IsCompatible = Compatibility == SourceTargetCompatibility.SameDerivativeSameFirmware ||
                     Compatibility == SourceTargetCompatibility.SameDerivativeDifferentFirmware;

      CanBeTransported = IsCompatible;
      TransportStatus = CanBeTransported ? TransportStatus.NotUpdated : TransportStatus.Disabled;
    }

    /// <summary>
    /// This constructor also accepts an empty target slot of the same derivative as compatible.
    /// </summary>
    internal PairedConfig(IDrive drive, int? slotNumber, SourceTargetCompatibility compatibility) : base(drive, slotNumber)
    {
      Compatibility = compatibility;
      IsCompatible = Compatibility == SourceTargetCompatibility.SameDerivativeSameFirmware ||
                     Compatibility == SourceTargetCompatibility.SameDerivativeDifferentFirmware ||
                     Compatibility == SourceTargetCompatibility.TargetEmptySlotSameDerivative;

      CanBeTransported = IsCompatible;
      TransportStatus = CanBeTransported ? TransportStatus.NotUpdated : TransportStatus.Disabled;
    }

    #endregion

    #region Events

    public event EventHandler SelectedChanged;
    #endregion
    #region Properties

    public SourceTargetCompatibility Compatibility { get; }

    public bool CanBeTransported { get; private set; }

    public TransportStatus TransportStatus
    {
      get => _transportStatus;
      private set
      {
        // Setting the same value does nothing and raises no notification.
        if (_transportStatus == value)
        {
          return;
        }
        _transportStatus = value;
        RaisePropertyChanged(nameof(TransportStatus));

        // A completed item cannot be transported again, and setting IsSelected here also raises
        // SelectedChanged for the deselection.
        if (value == TransportStatus.Completed)
        {
          CanBeTransported = false;
          IsSelected = false;
          RaisePropertyChanged(nameof(CanBeTransported));
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this item is selected.
    /// Raises the SelectedChanged event, and then PropertyChanged with the string "IsSelected".
    /// </summary>
    public bool IsSelected
    {
      get => _isSelected;
      set => UpdateSelected(value, true);
    }

    public bool IsVisible
    {
      get => _isVisible;
      internal set
      {
        if (_isVisible != value)
        {
          _isVisible = value;
          RaisePropertyChanged(nameof(IsVisible));
        }
      }
    }

    internal bool IsCompatible { get; }

    #endregion

    #region Methods

    /// <summary>
    /// raiseEvents decides only whether SelectedChanged fires. PropertyChanged for IsSelected is
    /// always raised once the value actually changes.
    /// </summary>
    internal void UpdateSelected(bool value, bool raiseEvents)
    {
      if (_isSelected == value)
      {
        return;
      }

      _isSelected = value;

      // Only transportable items change status with selection. Disabled and completed items keep
      // their status.
      if (CanBeTransported)
      {
        TransportStatus = value ? TransportStatus.Ready : TransportStatus.NotUpdated;
      }

      if (raiseEvents)
      {
        SelectedChanged?.Invoke(this, new EventArgs());
      }

      RaisePropertyChanged(nameof(IsSelected));
    }

    /// <summary>
    /// Copies a configuration between this item and currentConfig and returns whether it succeeded.
    /// isImport makes this item the source, otherwise it is the target. A new module is built when
    /// the target slot is empty or the classifiers differ, and the existing target module is reused
    /// when they match. Any exception is caught and counts as failure.
    /// </summary>
    internal bool Process(bool isImport, CurrentConfig currentConfig)
    {
      bool result;

      try
      {
        var source = isImport ? this : currentConfig;
        var target = isImport ? currentConfig : this;

        Logger.Info("Starting transfer from " + source.Drive.DisplayNameWithAddress + " to " + target.Drive.DisplayNameWithAddress);

        bool needToCreateNewModule;

        if (target.SafetyOption == null)
        {
          Logger.Debug(string.Format("Target slot is empty, source is {0}.", source.SafetyOption.Classifier));
          needToCreateNewModule = true;
        }
        else if (source.SafetyOption.Classifier.Equals(target.SafetyOption.Classifier))
        {
          Logger.Debug(string.Format("Source and target modules both have classifier {0}.", target.SafetyOption.Classifier));
          needToCreateNewModule = false;
        }
        else
        {
          Logger.Debug(string.Format("Different classifiers: source is {0}, target is {1}.", source.SafetyOption.Classifier, target.SafetyOption.Classifier));
          needToCreateNewModule = true; // Custom logic for SBC, so we don't just update Catalogue X to Z.

          // The old target module is about to be replaced, so its login settings file is deleted
          // first.
          target.SafetyOption.SafetyManager().DeleteLoginSettingsFile();
        }

        IDevice targetModule;

        if (needToCreateNewModule)
        {
          targetModule = IoC.GetInstance<IDeviceManager>().CreateBasicDevice(source.SafetyOption.Classifier);
          targetModule.OpenValueProvider(new ParameterFile());
          Logger.Debug(string.Format("Created new target module with classifier {0}", targetModule.Classifier));
        }
        else
        {
          targetModule = target.SafetyOption;
          Logger.Debug(string.Format("Using existing target module with classifier {0}", targetModule.Classifier));
        }

        Logger.Debug(string.Format("Copying {0} parameters.", System.Linq.Enumerable.Count(source.SafetyOption.Parameters)));
        foreach (var parameter in source.SafetyOption.Parameters)
        {
          // Values are written by menu and number into the target, so each source parameter must
          // exist at the same address there.
          targetModule[parameter.MenuNumber, parameter.Number].Value = parameter.Value;
        }

        // A new module reaches the drive only if the target has a slot number. Otherwise the
        // target option may still be null, and the branch below then reports failure.
        if (needToCreateNewModule)
        {
          // Populate the slot

          if (target.SlotNumber.HasValue)
          {
            var targetSlot = target.Drive.Slot(target.SlotNumber.Value);
            targetSlot.Device = null;
            targetSlot.Device = targetModule;

            // Re-reads the device from the slot so that later metadata steps act on the module the
            // slot now holds.
            target.SafetyOption = targetSlot.Device as IOption;
          }
        }

        // Copies signature, timing, encoder and user-unit metadata, reloads user units from the
        // target, then removes the download, sign-off and verification records so the target keeps
        // none of its earlier approval state.
        if (target.SafetyOption != null)
        {
          CopyMetadataProperty("Safety.Signature", source.SafetyOption, target.SafetyOption);
          CopyMetadataProperty("Safety.WorstCaseExecutionDuration", source.SafetyOption, target.SafetyOption);
          CopyMetadataProperty("Safety.EncoderAveragingSize", source.SafetyOption, target.SafetyOption);
          CopyMetadataProperty("UserUnits", source.SafetyOption, target.SafetyOption);
          CopyMetadataProperty("Safety.UserUnitsConfigurationHash", source.SafetyOption, target.SafetyOption);

          IoC.GetInstance<IUserUnitManager>()?.LoadUserUnitsFromDevice(target.SafetyOption);

          target.SafetyOption.RemoveProperty("Safety.LastDownload");
          target.SafetyOption.RemoveProperty("Safety.SignedOffSignature");
          target.SafetyOption.RemoveProperty("Safety.VerificationSuccessful");
          target.SafetyOption.RemoveProperty("Safety.VerifiedSignature");

          // Save the device back to disk, to persist our changes
          target.Drive.SaveToValueProvider(false);

          Logger.Debug("Update succeeded");
          result = true;
        }
        else
        {
          Logger.Warn("Target safety module was null.");
          result = false;
        }
      }
      catch (Exception e)
      {
        Logger.Warn("Update failed: " + e.Message);
        result = false;
      }

      // Completed also deselects the item and stops further transport, through the TransportStatus
      // setter.
      if (result)
      {
        TransportStatus = TransportStatus.Completed;
      }
      else
      {
        TransportStatus = TransportStatus.Failed;
      }

      return result;
    }

    /// <summary>
    /// An empty source value removes the property from the target, so an old target value cannot
    /// outlive the copy.
    /// </summary>
    private void CopyMetadataProperty(string propertyName, IOption sourceOption, IOption targetOption)
    {
      var value = sourceOption.GetPropertyValue(propertyName);
      if (string.IsNullOrEmpty(value))
      {
        if (targetOption.RemoveProperty(propertyName))
        {
          Logger.Trace("Removed metadata property " + propertyName + " from target module");
        }
      }
      else
      {
        Logger.Trace("Copying metadata property " + propertyName + "=" + value);
        targetOption.SetProperty(propertyName, value, true);
      }
    }

    #endregion
  }
}
