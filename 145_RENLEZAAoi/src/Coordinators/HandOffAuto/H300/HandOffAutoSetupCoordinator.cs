/*
 * Manages the auto mode reference choice for the hand/off/auto setup. The chosen reference type is
 * persisted as a device setting, passed to the hand-off-auto functions so they can set parameter
 * values, and used to decide whether the analog input or fixed reference sections show. The choice
 * is read from the settings in the constructor and defaults to AnalogReference. Parameter model
 * lists are built lazily by the factory and cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.HandOffAuto.H300;
using RENLEZA.Aoi.Functions.HandOffAuto.H300;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Coordinators.HandOffAuto.H300
{
    using H300 = RENLEZA.Aoi.Enums.H300;

    [Export(typeof(IHandOffAutoSetupCoordinator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class HandOffAutoSetupCoordinator : CoordinatorBase, IHandOffAutoSetupCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IHandOffAutoFunctions _handOffAutoFunctions;

        /// <summary>
        /// Fixed key under which the chosen reference type is stored as a device setting.
        /// </summary>
        private readonly string _autoModeReferenceSelectionSetting = "6E6A308A-1E82-4321-8991-95FAF0DDF0E7";

        private IEnumerable<IParameterModel> _analogInputSetupModels;
        private IEnumerable<IParameterModel> _fixedReferenceSetupModels;
        private IEnumerable<IParameterModel> _accelerationAndDecelerationSetupModels;

        private H300.AutoModeReferenceType _selectedAutoReference;

        public HandOffAutoSetupCoordinator(IParameterModelFactory parameterModelFactory, ISettingsProvider settingsProvider, IHandOffAutoFunctions handOffAutoFunctions)
        {
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;
            _handOffAutoFunctions = handOffAutoFunctions;
            // Assigned through the property, not the field, so SelectedAutoReferenceOnChanged can
            // also run at startup.
            SelectedAutoReference = _settingsProvider.ReadDeviceSettingEnum(_autoModeReferenceSelectionSetting, H300.AutoModeReferenceType.AnalogReference);
        }

        /// <summary>
        /// Reference types other than analog and fixed show neither of these two sections.
        /// </summary>
        public bool AnalogInputSetupRequired => SelectedAutoReference == H300.AutoModeReferenceType.AnalogReference;
        public bool FixedReferenceSetupRequired => SelectedAutoReference == H300.AutoModeReferenceType.FixedReference;

        public IEnumerable<IParameterModel> AnalogInputSetupModels => _analogInputSetupModels ?? (_analogInputSetupModels = _parameterModelFactory.Build<AutoModeReferenceField>(AutoModeReferenceField.AnalogueInput1Mode));
        public IEnumerable<IParameterModel> FixedReferenceSetupModels => _fixedReferenceSetupModels ?? (_fixedReferenceSetupModels = _parameterModelFactory.Build<FixedReferenceField>().ToList());
        public IEnumerable<IParameterModel> AccelerationAndDecelerationSetupModels => _accelerationAndDecelerationSetupModels ?? (_accelerationAndDecelerationSetupModels = _parameterModelFactory.Build<AccelerationAndDecelerationFields>().ToList());

        /// <summary>
        /// A new list is returned on each read, pairing keys 0 to 3 with display text.
        /// </summary>
        public IEnumerable<NullableKeyValuePair<long, string>> AutoReferenceSelectionKeyValuePairs
        {
            get
            {
                return new List<NullableKeyValuePair<long, string>>()
                {
                    new NullableKeyValuePair<long, string>(0, "Analog Reference"),
                    new NullableKeyValuePair<long, string>(1, "Fixed Reference"),
                    new NullableKeyValuePair<long, string>(2, "Closed-loop PID"),
                    new NullableKeyValuePair<long, string>(3, "BACnet"),  
                };
            }
        }

        public H300.AutoModeReferenceType SelectedAutoReference
        {
            get => _selectedAutoReference;
            set => SetProperty(ref _selectedAutoReference, value, nameof(SelectedAutoReference), SelectedAutoReferenceOnChanged);
        }

        private void SelectedAutoReferenceOnChanged()
        {
            _settingsProvider.WriteDeviceSettingEnum(_autoModeReferenceSelectionSetting, SelectedAutoReference);

            // The enum's name is parsed back to the type before it is handed to the functions; the
            // setting has already been written by this point, whatever the parse result.
            if (Enum.TryParse(SelectedAutoReference.ToString(), out H300.AutoModeReferenceType selectedReference))
            {
                _handOffAutoFunctions.SetParameterValuesOnAutoModeReferenceSelectionChanged(selectedReference);
            }

            // The visibility flags are raised after the parameter values have been set.
            RaisePropertyChanged(nameof(AnalogInputSetupRequired));
            RaisePropertyChanged(nameof(FixedReferenceSetupRequired));
        }
    }
}
