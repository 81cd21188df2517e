/*
 * Holds the F600 "thermal protection required" choice as 1 (required) or 0 (not required), stores
 * it as a device setting, and mirrors it onto the drive's motor temperature enable parameter. The
 * choice is read from the settings at construction, falling back to required. Setting the property
 * calls IsThermalProtectionRequiredOnChanged, which writes the setting, sets the enable parameter
 * and, for 0, resets the selection of each thermal protection input model. The digital input
 * models are built on first read and dropped when the option module service reports a change of
 * selected device.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Fields.MotorSetupTab.F600;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService;

namespace RENLEZA.Aoi.Coordinators.Motor.F600
{
    public sealed class MotorThermalProtectionSetupCoordinator:CoordinatorBase, IMotorThermalProtectionSetupCoordinator
    {
        private readonly IParameter _thermalProtectEnableParameter;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private IEnumerable<IIoParameterModel> _thermalProtectionIoModels;
        private const long RequiredValue = 1;
        private const long NotRequiredValue = 0;        
        /// <summary>
        /// Key used for both reading and writing the stored choice.
        /// </summary>
        private readonly string _isThermalProtectionRequiredSelectionSetting = "40771D4B-E1BA-4795-9B38-746DEBEED1A3";

        private long _isThermalProtectionRequired;
        public long IsThermalProtectionRequired
        {
            get => _isThermalProtectionRequired;
            // IsThermalProtectionRequiredOnChanged is passed as the change callback, so it does
            // the storing and applying.
            set => SetProperty(ref _isThermalProtectionRequired, value, nameof(IsThermalProtectionRequired),
                IsThermalProtectionRequiredOnChanged);
           
        }

        /// <summary>
        /// Only the value 1 counts; any other value, such as 2, reads as not applicable.
        /// </summary>
        public bool ThermalProtectionConfigurationApplicable => IsThermalProtectionRequired == RequiredValue;

        public MotorThermalProtectionSetupCoordinator(ISettingsProvider settingsProvider, IIoParameterModelFactory ioParameterModelFactory, ICachedParameterRepository cachedParameterRepository,
            IOptionModuleService optionModuleService)
        {
            _settingsProvider = settingsProvider;
            _ioParameterModelFactory = ioParameterModelFactory;

            // Clearing the cache makes the next read build input models for the newly selected
            // device.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => { _thermalProtectionIoModels = null; RaisePropertyChanged(nameof(ThermalProtectionIoModels)); };
            // RequiredValue is passed as the fallback, so a device with no stored choice starts as
            // required.
            _isThermalProtectionRequired = settingsProvider.ReadDeviceSetting(_isThermalProtectionRequiredSelectionSetting, RequiredValue);
            // This may be null; every later use goes through the null-conditional operator.
            _thermalProtectEnableParameter = cachedParameterRepository.Parameter(ThermalProtectionEnableField.CmdqMotorTempEnable);
        }

        /// <summary>
        /// Models are built for all digital input terminals and cached until the device selection
        /// changes.
        /// </summary>
        public IEnumerable<IIoParameterModel> ThermalProtectionIoModels =>
            _thermalProtectionIoModels ?? (_thermalProtectionIoModels = _ioParameterModelFactory
                .Build<ThermalProtectionInputField>(IoDirection.AllInput, IoType.Digital, "").ToList());

        private void IsThermalProtectionRequiredOnChanged()
        {
            // The setting is written as text, e.g. "1" or "0".
            _settingsProvider.WriteDeviceSetting(_isThermalProtectionRequiredSelectionSetting, IsThermalProtectionRequired.ToString());
            // A value other than 0 or 1 still stores the setting and raises both events but leaves
            // the enable parameter unchanged.
            if (IsThermalProtectionRequired == NotRequiredValue)
            {
                _thermalProtectEnableParameter?.SetValue(0M);
                // Reading ThermalProtectionIoModels here builds the models if the cache is empty.
                foreach (var ioParameterModel in ThermalProtectionIoModels)
                {
                    ioParameterModel.ResetSelectedItem();
                }
            }
            else if (IsThermalProtectionRequired == RequiredValue)
            {
                _thermalProtectEnableParameter?.SetValue(1M);
            }
            // Both events are raised for every value, so the inputs and their visibility are
            // refreshed together.
            RaisePropertyChanged(nameof(ThermalProtectionIoModels));
            RaisePropertyChanged(nameof(ThermalProtectionConfigurationApplicable));
        }
    }
}
