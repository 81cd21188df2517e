/*
 * Keeps two radio-style lists in step with the pump configuration: the pump control types and the
 * motor control types. Each entry is a selection model whose check and uncheck commands call back
 * into this class. Initialize rebuilds both lists and picks a selection for each. It runs at
 * construction, whenever the device's online state changes, and when a settings import completes.
 * A user checking a pump control type rebuilds the motor list. Any change to the configuration's
 * motor control type is passed on to the drive mode service.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.HVAC.Configuration;
using FenveZa.GuidedSetup.HVAC.DataModel.SelectionDataModel;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;

namespace FenveZa.GuidedSetup.HVAC.Coordinators
{
  using System;

  public class PumpingModeCoordinator : CoordinatorBase, IPumpingModeCoordinator
  {
    private readonly IPumpConfiguration _pumpConfiguration;

    private readonly IDriveModeService _driveModeService;

    /// <summary>
    /// True only while Initialize runs, so that checking a pump type there does not rebuild the
    /// motor list before Initialize builds it itself.
    /// </summary>
    private bool _initializing;

    public PumpingModeCoordinator( IPumpConfiguration pumpConfiguration, IConnectDevice connectDevice,
      ISettingsProviderImportExport settingsProviderImportExport,
      IDriveModeService driveModeService )
    {
      _pumpConfiguration = pumpConfiguration;
      _driveModeService = driveModeService;
      pumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;
      settingsProviderImportExport.ImportComplete +=
        PumpConfigurationOnRestoreFromSettingsFromSettingsComplete;
      connectDevice.OnlineStateChanged += ( sender, args ) => Initialize();
      Initialize();
      // Called directly so the drive mode service gets the starting motor control type even if the
      // assignments in Initialize raised no property change.
      SetDriveModeAndFeedbackValue();
    }

    private void Initialize()
    {
      try
      {
        // The finally clears the flag even if building a list throws, so later user selections
        // still rebuild the motor list.
        _initializing = true;
        InitializePumpModeTypes();
        InitializeDriveOperatingModeTypes();
      }
      finally
      {
        _initializing = false;
      }
    }


    public ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; } =
      new ObservableCollection<SelectionDataModel<MotorControlType>>();

    public ObservableCollection<SelectionDataModel<PumpControlType>> PumpControlTypeDataModels { get; } =
      new ObservableCollection<SelectionDataModel<PumpControlType>>();

    private void InitializePumpModeTypes()
    {
      // Each enum value except NoSelection becomes one selection model. The dictionary marks every
      // value true and is shared by all the models built from it.
      var controlModes =
        EnumHelper.GetEnumReferences<PumpControlType>()
                  .Where( x => x != PumpControlType.NoSelection )
                  .ToDictionary( x => x, x => true );
      PumpControlTypeDataModels.Reset( controlModes.Select( x =>
      {
        var selectionDataModel = new ControlModeSelectionDataModel( x.Key, controlModes );
        selectionDataModel.CommandChecked =
          new DelegateCommand( () => ControlModeSelectionChecked( selectionDataModel ) );
        selectionDataModel.CommandUnchecked = new DelegateCommand( () =>
          ControlModeSelectionUnchecked( selectionDataModel ) );
        return selectionDataModel;
      } ) );

      // Selection falls back in order: the stored pump type if its model is enabled, else Hvac if
      // enabled, else the first enabled model, else null. Because the dictionary keys are
      // distinct, SingleOrDefault sees at most one match per type.
      var selectedDataModel =
        PumpControlTypeDataModels.SingleOrDefault( x =>
          x.IsEnabled && x.SelectionControlType == _pumpConfiguration.CurrentPumpControlType ) ??
        PumpControlTypeDataModels.SingleOrDefault( x =>
          x.IsEnabled && x.SelectionControlType == PumpControlType.Hvac ) ??
        PumpControlTypeDataModels.FirstOrDefault( x => x.IsEnabled );

      ControlModeSelectionChecked( selectedDataModel );
    }

    private void ControlModeSelectionChecked( SelectionDataModel<PumpControlType> result )
    {
      // With no enabled model, the configuration is set to NoSelection and nothing is checked.
      if ( result == null )
      {
        _pumpConfiguration.CurrentPumpControlType = PumpControlType.NoSelection;
        return;
      }

      result.IsChecked = true;
      _pumpConfiguration.CurrentPumpControlType = result.SelectionControlType;
      // During Initialize the motor list is built right after this call, so rebuilding here would
      // build it twice.
      if ( _initializing )
      {
        return;
      }

      InitializeDriveOperatingModeTypes();
    }

    /// <summary>
    /// Unchecking only clears the box; the configuration keeps its last pump type until another one
    /// is checked.
    /// </summary>
    private void ControlModeSelectionUnchecked( SelectionDataModel<PumpControlType> result )
    {
      if ( result == null )
      {
        return;
      }

      result.IsChecked = false;
    }

    private void InitializeDriveOperatingModeTypes()
    {
      var driveOperatingModes =
        EnumHelper.GetEnumReferences<MotorControlType>()
                  .Where( x => x != MotorControlType.NoSelection )
                  .ToDictionary( x => x, x => true );
      MotorControlTypeDataModels.Reset( driveOperatingModes.Select( x =>
      {
        var selectionDataModel = new MotorControlTypeSelectionDataModel( x.Key, driveOperatingModes );
        selectionDataModel.CommandChecked =
          new DelegateCommand( () => MotorTypeSelectionChecked( selectionDataModel ) );
        selectionDataModel.CommandUnchecked = new DelegateCommand( () =>
          MotorTypeSelectionUnchecked( selectionDataModel ) );
        return selectionDataModel;
      } ) );

      // Uses the same fallback as for pump types, with InductionOpenLoop as the default before
      // falling back to the first enabled model.
      var selectedDataModel =
        MotorControlTypeDataModels.SingleOrDefault( x =>
          x.IsEnabled && x.SelectionControlType == _pumpConfiguration.CurrentMotorControlType ) ??
        MotorControlTypeDataModels.SingleOrDefault( x =>
          x.IsEnabled && x.SelectionControlType == MotorControlType.InductionOpenLoop ) ??
        MotorControlTypeDataModels.FirstOrDefault( x => x.IsEnabled );

      MotorTypeSelectionChecked( selectedDataModel );
    }


    private void MotorTypeSelectionChecked( SelectionDataModel<MotorControlType> result )
    {
      if ( result == null )
      {
        // NoSelection is what SetDriveModeAndFeedbackValue maps to DriveModes.None.
        _pumpConfiguration.CurrentMotorControlType = MotorControlType.NoSelection;
        return;
      }

      result.IsChecked = true;
      _pumpConfiguration.CurrentMotorControlType = result.SelectionControlType;
    }

    private void MotorTypeSelectionUnchecked( SelectionDataModel<MotorControlType> result )
    {
      if ( result == null )
      {
        return;
      }

      result.IsChecked = false;
    }

    private void PumpConfigurationOnRestoreFromSettingsFromSettingsComplete( object sender, EventArgs e )
    {
      Initialize();
    }

    private void PumpConfigurationOnPropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // Only motor control type changes are acted on here; pump control type changes leave the
      // drive mode alone.
      if ( Equals( e.PropertyName, nameof( _pumpConfiguration.CurrentMotorControlType ) ) )
      {
        SetDriveModeAndFeedbackValue();
      }
    }

    private void SetDriveModeAndFeedbackValue()
    {
      DriveModes mode;
      // For example, InductionOpenLoop becomes DriveModes.Induction. A motor control type with no
      // case here throws ArgumentOutOfRangeException instead of sending a mode.
      switch ( _pumpConfiguration.CurrentMotorControlType )
      {
        case MotorControlType.NoSelection:
          mode = DriveModes.None;

          break;
        case MotorControlType.InductionOpenLoop:
          mode = DriveModes.Induction;
          break;
        case MotorControlType.PermanentMagnetSensorless:
          mode = DriveModes.PermanentMagnetSensorless;
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      _driveModeService.ChangeDriveMode( mode );
    } // ends SetDriveModeAndFeedbackValue()
  }
}
