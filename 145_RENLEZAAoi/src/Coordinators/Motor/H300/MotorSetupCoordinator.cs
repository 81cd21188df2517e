/*
 * Supplies the H300 motor setup screen with a control-configuration list chosen by the pump
 * configuration's current motor control type and a nameplate list chosen by the selected motor
 * type. Each list is built on first read and cached. A SelectedMotorType change reported by the
 * motor selection service clears the nameplate cache and raises NameplateModels; the
 * control-configuration cache is not reset in this class. Only two control types have models here,
 * and any other type gives an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RENLEZA.Aoi.Configuration.H300;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Fields.MotorSetupTab;
using RENLEZA.Aoi.Fields.MotorSetupTab.H300;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Motors;
using RENLEZA.Aoi.Enums.H300;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Coordinators.Motor.H300
{
    public class MotorSetupCoordinator : CoordinatorBase, IMotorSetupCoordinator
    {
        /// <summary>
        /// Source of the selected motor type and of the change events that reset the nameplate
        /// cache.
        /// </summary>
        private readonly IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType>
            _motorSelectionService;

        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IPumpConfiguration _pumpConfiguration;

        /// <summary>
        /// A null cache field means the list has not been built yet.
        /// </summary>
        private IEnumerable<IParameterModel> _controlConfigurationModels;
        private IEnumerable<IParameterModel> _nameplateModels;

        public MotorSetupCoordinator(
            IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType> motorSelectionService,
            IParameterModelFactory parameterModelFactory, IPumpConfiguration pumpConfiguration)
        {
            _motorSelectionService = motorSelectionService;
            _parameterModelFactory = parameterModelFactory;
            _pumpConfiguration = pumpConfiguration;

            // The handler only reacts to SelectedMotorType changes.
            _motorSelectionService.PropertyChanged += MotorSelectionServiceOnPropertyChanged;
        }

        public IEnumerable<IParameterModel> ControlConfigurationModels
        {
            get
            {
                // An empty sequence is non-null, so an unmatched control type is cached too and
                // the switch runs only once.
                if (_controlConfigurationModels != null)
                    return _controlConfigurationModels;

                // This empty sequence is what any control type other than the two cases below
                // returns.
                var controlConfigurationModels = Enumerable.Empty<IParameterModel>();

                switch (_pumpConfiguration.CurrentMotorControlType)
                {
                    case MotorControlType.InductionOpenLoop:
                        // The factory result is stored as returned by Build, without copying it
                        // into a list.
                        controlConfigurationModels =
                            _parameterModelFactory.Build<ReferenceClampFields, MotorControlConfigurationField,
                                LowSpeedPowerSavingField, CatchSpinningMotorField>();
                        break;
                    // PermanentMagnetSensorless gets sensorless settings in place of low-speed
                    // power saving.
                    case MotorControlType.PermanentMagnetSensorless:
                        controlConfigurationModels =
                            _parameterModelFactory.Build<ReferenceClampFields, MotorControlConfigurationField,
                                EncoderSetupViewSensorlessSettingsField, CatchSpinningMotorField
                            >();
                        break;
                }

                return _controlConfigurationModels = controlConfigurationModels;
            }
        }

        /// <summary>
        /// Every motor type other than MotorInduction gets the servo nameplate models.
        /// </summary>
        public IEnumerable<IParameterModel> NameplateModels =>
            _nameplateModels ??
            (_nameplateModels =
                _motorSelectionService.SelectedMotorType.Item != MotorType.MotorInduction
                    ? ServoNameplateModels()
                    : _parameterModelFactory.Build<MotorInductionField>().ToList());

        /// <summary>
        /// Copying into a list keeps the captions set below on the objects that are returned and
        /// cached.
        /// </summary>
        private IEnumerable<IParameterModel> ServoNameplateModels()
        {
            var servoNameplateModels = _parameterModelFactory.Build<MotorServoField>().ToList();

            foreach (var servoNameplateModel in servoNameplateModels)
            {
                switch (servoNameplateModel.Name)
                {
                    // Models with any other name keep the factory caption.
                    case "TorquePerAmpRfcs":
                        servoNameplateModel.Caption = Resources.ParameterCaption_Torque_Per_Amp_Kt;
                        break;
                    case "Ke":
                        servoNameplateModel.Caption = Resources.ParameterCaption_Volts_Per_1000rpm_Ke;
                        break;
                }
            }

            return servoNameplateModels;
        }

        private void MotorSelectionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes of the service are ignored.
            if (e.PropertyName != nameof(IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType>.SelectedMotorType)) return;
            // The cached list is cleared before raising NameplateModels, so bindings re-read
            // models built for the current motor type.
            _nameplateModels = null;
            RaisePropertyChanged(nameof(NameplateModels));
        }
    }
}
