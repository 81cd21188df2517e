/*
 * Builds the parameter model lists for the motor setup tab and caches them after the first read.
 * The control configuration list is chosen by the pump configuration's current motor control type.
 * The nameplate list is chosen by the motor type selected in the motor selection service. The
 * nameplate cache is cleared, with a change notification, when the service reports a new selected
 * motor type; nothing in this class clears the control configuration cache. Servo nameplate
 * captions are replaced, and a pole-count unit symbol is set on whichever nameplate list is built.
 */
using RENLEZA.Motors;
using FenveZa.Common.Devices;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.Motor;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab;
using FenveZa.GuidedSetup.Shared.Services.Motor;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.Linq;
using ReferenceClampFields = FenveZa.GuidedSetup.PumpAndFlow.Fields.MotorSetupTab.ReferenceClampFields;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators.Motor
{
    /// <summary>
    ///     Overrides the default Motor Setup Tab Coordinator from the shared package.
    ///     Necessary to expose Reference Clamp in the control configuration.
    /// </summary>
    public sealed class MotorSetupCoordinator : CoordinatorBase, IMotorSetupCoordinator
    {
        /// <summary>
        /// Supplies the selected motor type that decides the nameplate list, and raises the
        /// PropertyChanged events that reset its cache.
        /// </summary>
        private readonly IMotorSelectionService<DriveModes, MotorType> _motorSelectionService;

        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IPumpConfiguration _pumpConfiguration;
        /// <summary>
        /// A null value means the list is not built yet; once set, it is returned as is on every
        /// later read.
        /// </summary>
        private IEnumerable<IParameterModel> _controlConfigurationModels;
        private IEnumerable<IParameterModel> _nameplateModels;

        public MotorSetupCoordinator(IMotorSelectionService<DriveModes, MotorType> motorSelectionService,
            IParameterModelFactory parameterModelFactory,
            IPumpConfiguration pumpConfiguration)
        {
            _motorSelectionService = motorSelectionService;
            _parameterModelFactory = parameterModelFactory;
            _pumpConfiguration = pumpConfiguration;

            // Subscribed here so that a later change of motor type clears the nameplate cache.
            _motorSelectionService.PropertyChanged += MotorSelectionServiceOnPropertyChanged;
        }

        public IEnumerable<IParameterModel> ControlConfigurationModels
        {
            get
            {
                // Nothing in this class resets this cache, so a later change of
                // CurrentMotorControlType does not change the list once it is built.
                if (_controlConfigurationModels != null)
                {
                    return _controlConfigurationModels;
                }

                // A control type not handled in the switch leaves this list empty. The empty list
                // is cached as non-null, so it is not built again.
                var parameterModels = new List<IParameterModel>();

                switch (_pumpConfiguration.CurrentMotorControlType)
                {
                    case MotorControlType.InductionOpenLoop:
                        // The reference clamp fields come first in every case. Open loop adds low
                        // speed power saving, while the sensorless cases add the sensorless
                        // encoder settings instead.
                        parameterModels = _parameterModelFactory.Build<ReferenceClampFields, MotorControlConfigurationField,
                            LowSpeedPowerSavingField, CatchSpinningMotorField>().ToList();
                        break;
                    case MotorControlType.InductionSensorless:
                    case MotorControlType.PermanentMagnetSensorless:
                        parameterModels = _parameterModelFactory.Build<ReferenceClampFields, MotorControlConfigurationField,
                            EncoderSetupViewSensorlessSettingsField,
                            CatchSpinningMotorField>().ToList();
                        break;
                    case MotorControlType.InductionWithFeedback:
                        // The regulator feedforward entry is left out: no parameter of that name
                        // is given in the tree, so only the reference clamp fields are listed.
                        parameterModels = _parameterModelFactory.Build<ReferenceClampFields>()
                            .ToList();
                        break;
                    case MotorControlType.PermanentMagnetWithFeedback:
                        parameterModels = _parameterModelFactory.Build<ReferenceClampFields>().ToList();
                        break;
                }

                return _controlConfigurationModels = parameterModels;
            }
        }

        public IEnumerable<IParameterModel> NameplateModels
        {
            get
            {
                // Cached on first read and cleared when the selected motor type changes, so the
                // motor type chosen when it is built decides the list.
                if (_nameplateModels != null)
                {
                    return _nameplateModels;
                }

                // Any motor type other than Induction, including every non-induction value, takes
                // the servo path.
                List<IParameterModel> fields = _motorSelectionService.SelectedMotorType.Item == MotorType.Induction ?
                    _parameterModelFactory.Build<MotorInductionField>().ToList() :
                    ServoNameplateModels().ToList();

                // The match is made on the name string, so it covers both lists: an induction
                // model with the same name also gets the unit symbol.
                foreach (var viewModel in fields.Where(viewModel => viewModel.Name == nameof(MotorServoField.NumberOfMotorPoles)))
                {
                    viewModel.UnitSymbol = Resources.MotorParameter_NumberOfMotorPoles_Unit;
                }
                
                return _nameplateModels = fields;
            }
        }

        private IEnumerable<IParameterModel> ServoNameplateModels()
        {
            // ToList fixes the instances, so the caption changes below apply to the same models
            // that are returned and cached.
            var viewModels = _parameterModelFactory.Build<MotorServoField>().ToList();

            foreach (var viewModel in viewModels)
            {
                // Only these two names have their factory captions replaced; all other models keep
                // their captions.
                switch (viewModel.Name)
                {
                    case nameof(MotorServoField.TorquePerAmpRfcs):
                        viewModel.Caption = Resources.ParameterCaption_Torque_Per_Amp_Kt;
                        break;
                    case nameof(MotorServoField.Ke):
                        viewModel.Caption = Resources.ParameterCaption_Volts_Per_1000rpm_Ke;
                        break;
                }
            }

            return viewModels;
        }

        private void MotorSelectionServiceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes to any other property of the selection service are ignored and leave the
            // cache in place.
            if (e.PropertyName == nameof(_motorSelectionService.SelectedMotorType))
            {
                // Clears the cached list so NameplateModels rebuilds it for the new motor type.
                _nameplateModels = null;
                // Raised after the cache is cleared, so a binding that reads NameplateModels again
                // gets a list built for the new motor type.
                RaisePropertyChanged(nameof(NameplateModels));
            }
        }
    }
}
