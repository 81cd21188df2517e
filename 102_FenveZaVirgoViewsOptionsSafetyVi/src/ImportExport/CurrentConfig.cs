/*
 * Describes one drive, and possibly one of its slots and the safety option in it, for display.
 * Drive name, address and classifier are read once in the constructor. The safety option can be
 * replaced later, and its derived display values are refreshed when that happens.
 */
using FenveZa.Devices;
using FenveZa.Connection;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ImportExport
{
  /// <summary>
  /// Basic information about an option on a drive, to represent the current one
  /// </summary>
  public class CurrentConfig : ViewModelBase
  {
    #region Fields

    private IOption _safetyOption;

    #endregion
    #region Constructors

    /// <summary>
    /// Requires a non-null option, because the slot number and drive are taken from it.
    /// </summary>
    internal CurrentConfig(IOption safetyOption) : this(safetyOption.ParentDrive)
    {
      SlotNumber = safetyOption.SlotNumber;
      SafetyOption = safetyOption;
    }
    
    protected CurrentConfig(IDrive drive, int? slotNumber) : this(drive)
    {
      SlotNumber = slotNumber;
    }

    private CurrentConfig(IDrive drive)
    {
      Drive = drive;
      // A drive with a null or empty display name is shown with the localized unnamed-drive text
      // instead.
      DriveName = string.IsNullOrEmpty(drive.DisplayName) ? SR.UnnamedDrive : drive.DisplayName;
      CommsAddressDescription = drive.ConnectionSettings.Address.DisplayStringNoSlot;
      ClassifierName = drive.Classifier.DeviceName;
    }

    #endregion

    #region Properties

    public string DriveName { get; }

    public string CommsAddressDescription { get; }

    public string ClassifierName { get; }

    public string SafetyClassifierName => SafetyOption?.Classifier.DeviceName;

    /// <summary>
    /// Reports 0 when no safety option is present.
    /// </summary>
    public int SafetyFirmware => SafetyOption?.Classifier.FirmwareVersion ?? 0;

    #endregion

    internal IDrive Drive { get; }
    
    internal int? SlotNumber { get; }

    internal IOption SafetyOption
    {
      get => _safetyOption;
      // Bindings read SafetyClassifierName and SafetyFirmware from this option, so both are
      // announced whenever it changes.
      set
      {
        _safetyOption = value;

        RaisePropertyChanged(nameof(SafetyClassifierName));
        RaisePropertyChanged(nameof(SafetyFirmware));
      }
    }

  }
}
