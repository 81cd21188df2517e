/*
 * Supplies the parameter models for a motor setup tab. One list holds control-configuration
 * settings and is chosen by the pump configuration's motor control type. The other holds nameplate
 * fields and is chosen by the motor selection service's selected motor type. Both lists are built
 * through the parameter model factory on first read and then kept in fields. A change of selected
 * motor type drops the nameplate cache and raises a notification, so bound views read the list
 * again and it is rebuilt.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.HVAC.Configuration;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Fields.MotorSetupTab;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.Motor;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using RENLEZA.Motors;

namespace FenveZa.GuidedSetup.HVAC.Coordinators.Motor
{
  public class MotorSetupCoordinator : CoordinatorBase, IMotorSetupCoordinator
  {
    private readonly IMotorSelectionService<DriveModes, MotorType> _motorSelectionService;

    private readonly IParameterModelFactory _parameterModelFactory;

    private readonly IPumpConfiguration _pumpConfiguration;

    private IEnumerable<IParameterModel> _controlConfigurationModels;

    private IEnumerable<IParameterModel> _nameplateModels;

    public MotorSetupCoordinator( IMotorSelectionService<DriveModes, MotorType> motorSelectionService,
      IParameterModelFactory parameterModelFactory, IPumpConfiguration pumpConfiguration )
    {
      _motorSelectionService = motorSelectionService;
      _parameterModelFactory = parameterModelFactory;
      _pumpConfiguration = pumpConfiguration;


      // Subscribing here is what ties the nameplate cache to the selected motor type; see
      // MotorSelectionServiceOnPropertyChanged.
      _motorSelectionService.PropertyChanged += MotorSelectionServiceOnPropertyChanged;
    }

    public IEnumerable<IParameterModel> ControlConfigurationModels
    {
      get
      {
        // The ?? assignment builds the list once, and later reads return the stored list.
        // Open-loop induction gets slip compensation and low-speed power saving. Sensorless
        // permanent magnet gets the sensorless encoder settings instead. Any other value,
        // NoSelection included, yields an empty list.
        return _controlConfigurationModels ??
               (
                 _controlConfigurationModels =
                   _pumpConfiguration.CurrentMotorControlType switch
                   {
                     MotorControlType.InductionOpenLoop =>
                       _parameterModelFactory.Build<ReferenceClampFields,
                         MotorControlConfigurationField, LowSpeedPowerSavingField, CatchSpinningMotorField,
                         SlipCompensationField>(),
                     MotorControlType.PermanentMagnetSensorless =>
                       _parameterModelFactory.Build<ReferenceClampFields,
                         MotorControlConfigurationField,
                         EncoderSetupViewSensorlessSettingsField, CatchSpinningMotorField>(),
                     _ => Enumerable.Empty<IParameterModel>()
                   }
               );
      }
    }

    public IEnumerable<IParameterModel> NameplateModels
    {
      get
      {
        if ( _nameplateModels != null )
        {
          return _nameplateModels;
        }

        // Any selected type other than Induction is treated as servo. ToList materialises the
        // models, so the unit symbol set below stays on the same instances that are cached and
        // returned.
        var models = _motorSelectionService.SelectedMotorType.Item == MotorType.Induction
          ? _parameterModelFactory
            .Build<MotorInductionField>().ToList()
          : ServoNameplateModels().ToList();
        // Only models whose Name is exactly NumberOfMotorPoles get the localized unit; if none
        // match, the list is returned unchanged.
        foreach ( var model in models.Where( viewModel => viewModel.Name == "NumberOfMotorPoles" ) )
        {
          model.UnitSymbol = Resources.MotorParameter_NumberOfMotorPoles_Unit;
        }

        return _nameplateModels = models;
      }
    }

    /// <summary>
    /// Builds the servo nameplate models and replaces the captions of the TorquePerAmpRfcs and Ke
    /// entries with resource strings; other entries keep the caption the factory gave them.
    /// </summary>
    private IEnumerable<IParameterModel> ServoNameplateModels()
    {
      var servoFields = _parameterModelFactory.Build<MotorServoField>().ToList();
      foreach ( var servoField in servoFields )
      {
        switch ( servoField.Name )
        {
          case "TorquePerAmpRfcs":
            servoField.Caption = Resources.ParameterCaption_Torque_Per_Amp_Kt;
            break;
          case "Ke":
            servoField.Caption = Resources.ParameterCaption_Volts_Per_1000rpm_Ke;
            break;
        }
      }

      return servoFields;
    }

    private void MotorSelectionServiceOnPropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      if ( e.PropertyName == nameof( _motorSelectionService.SelectedMotorType ) )
      {
        // The cache is cleared before the notification is raised, so the next read of
        // NameplateModels rebuilds for the new motor type. Other property changes are ignored.
        _nameplateModels = null;
        RaisePropertyChanged( nameof( NameplateModels ) );
      }
    }
  }
}
