/*
 * Supplies the F600 motor setup screen with two lists of parameter models: a control-configuration
 * list chosen by the pump configuration's current motor control type, and a nameplate list chosen
 * by the selected motor type. Both lists are built on first read and cached in fields. When the
 * motor selection service reports a SelectedMotorType change, the nameplate cache is cleared and
 * NameplateModels is raised so bindings rebuild it. The control-configuration cache is not reset
 * anywhere in this class, so it keeps the list built for the control type current at first read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Fields.MotorSetupTab;
using RENLEZA.Aoi.Fields.MotorSetupTab.F600;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Services.Motor;
using RENLEZA.Motors;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Coordinators.Motor.F600
{
    public sealed class MotorSetupCoordinator : CoordinatorBase, IMotorSetupCoordinator
    {
        /// <summary>
        /// Supplies the selected motor type and raises the PropertyChanged events that reset the
        /// nameplate cache.
        /// </summary>
        private readonly IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType>
            _motorSelectionService;

        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IPumpConfiguration _pumpConfiguration;

        /// <summary>
        /// A null value in either cache field means the list has not been built yet.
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

            // Subscribing here means a motor type change made before the first read is also
            // handled.
            _motorSelectionService.PropertyChanged += MotorSelectionServiceOnPropertyChanged;
        }

        public IEnumerable<IParameterModel> ControlConfigurationModels
        {
            get
            {
                // An unmatched control type caches an empty, non-null list, so the switch still
                // runs only once.
                if (_controlConfigurationModels != null)
                    return _controlConfigurationModels;

                var controlConfigurationModels = new List<IParameterModel>();

                // A control type with no case below keeps the empty list.
                switch (_pumpConfiguration.CurrentMotorControlType)
                {
                    case MotorControlType.InductionOpenLoop:
                        // Open loop is the only case that gets the low-speed power saving models.
                        controlConfigurationModels =
                            _parameterModelFactory.Build<ReferenceClampFields, MotorControlConfigurationField,
                                LowSpeedPowerSavingField, CatchSpinningMotorField>().ToList();
                        break;
                    // Both sensorless types get the same models, with sensorless settings in place
                    // of low-speed power saving.
                    case MotorControlType.PermanentMagnetSensorless:
                    case MotorControlType.InductionSensorless:
                        controlConfigurationModels =
                            _parameterModelFactory.Build<ReferenceClampFields, MotorControlConfigurationField,
                                EncoderSetupViewSensorlessSettingsField, CatchSpinningMotorField
                            >().ToList();
                        break;
                    case MotorControlType.InductionWithFeedback:
                        // The reference clamp models are combined with only the
                        // LowFreqVoltageBoost model from the control configuration group; Union
                        // also drops any duplicate models by their equality.
                        controlConfigurationModels =
                            _parameterModelFactory.Build<ReferenceClampFields>().Union(
                                _parameterModelFactory.Build<MotorControlConfigurationField>(
                                    new[] { MotorControlConfigurationField.LowFreqVoltageBoost })).ToList();
                        break;
                    // With permanent magnet feedback only the reference clamp models are shown.
                    case MotorControlType.PermanentMagnetWithFeedback:
                        controlConfigurationModels =
                            _parameterModelFactory.Build<ReferenceClampFields>().ToList();
                        break; 
                }

                // The assignment stores the list in the cache and returns it in one step.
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
        /// The models are copied into a list first, so the captions set in the loop stay on the
        /// same objects that are returned and cached.
        /// </summary>
        private IEnumerable<IParameterModel> ServoNameplateModels()
        {
            var servoNameplateModels = _parameterModelFactory.Build<MotorServoField>().ToList();

            foreach (var servoNameplateModel in servoNameplateModels)
            {
                switch (servoNameplateModel.Name)
                {
                    // Models whose names match neither case keep the caption the factory gave
                    // them.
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
            // Changes to any other property of the service leave the cache alone.
            if (e.PropertyName != nameof(IMotorSelectionService<FenveZa.Common.Devices.DriveModes, MotorType>.SelectedMotorType)) return;
            // The cached nameplate list is cleared, so a re-read after a motor type change
            // builds the list for the new type.
            _nameplateModels = null;
            RaisePropertyChanged(nameof(NameplateModels));
        }
    }
}
