/*
 * Coordinates fire mode setup around a Yes/No/Not-selected choice persisted in a device setting,
 * which defaults to -1 when unset. The constructor runs the change handler once. That writes the
 * stored value back and, if it is 0, resets the fire mode reference and the digital input
 * selections at startup. Parameter and IO models are built lazily and cached. The IO cache is
 * dropped whenever the option module's selected device changes, so the next read rebuilds it.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.H300.FireMode;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Services.OptionModuleService;

namespace RENLEZA.Aoi.Coordinators.H300
{
    public class FireModeCoordinator : CoordinatorBase, IFireModeCoordinator
    {
        private readonly ISettingsProvider _settingsProvider;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;

        private long _fireModeRequired;

        private IEnumerable<IParameterModel> _fireModeModels;
        private IEnumerable<IIoParameterModel> _fireModeIoModels;

        public FireModeCoordinator(
            ISettingsProvider settingsProvider,
            IParameterModelFactory parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            IOptionModuleService optionModuleService)
        {
            _settingsProvider = settingsProvider;
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;

            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => _fireModeIoModels = null;

            // The field initializer for the setting key has already run here. A missing setting
            // gives -1, meaning not selected.
            _fireModeRequired = _settingsProvider.ReadDeviceSetting(_fireModeRequiredSelectionSetting, -1L);

            FireModeRequiredOnChanged();
        }

        private readonly string _fireModeRequiredSelectionSetting = "5A8F65F8-BED9-4B6E-8877-302D540DD80D";

        /// <summary>
        /// -1 = Not Selected;
        /// 0 = No;
        /// 1 = Yes
        /// </summary>
        public long FireModeRequired
        {
            get => _fireModeRequired;
            set => SetProperty(ref _fireModeRequired, value, FireModeRequiredOnChanged);
        }

        public IEnumerable<IParameterModel> FireModeModels =>
            _fireModeModels ?? (_fireModeModels = _parameterModelFactory.Build<FireModeField>().ToList());

        /// <summary>
        /// Only digital inputs across all input directions are requested; the empty string is
        /// passed to the factory as given.
        /// </summary>
        public IEnumerable<IIoParameterModel> FireModeIoModels => _fireModeIoModels ?? (_fireModeIoModels =
                                                                      _ioParameterModelFactory.Build<FireModeIoField>(
                                                                              IoDirection.AllInput, IoType.Digital, "")
                                                                         .ToList());

        public bool FireModeSetupApplicable => FireModeRequired == 1;

        private void FireModeRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_fireModeRequiredSelectionSetting, FireModeRequired.ToString());

            // Only 0 resets; -1 and 1 keep the current values. Reading FireModeModels and
            // FireModeIoModels here builds them if they are not cached yet.
            if (FireModeRequired == 0)
            {
                // reset fire mode reference parameter to default
                FireModeModels.GetParameter(FireModeField.FireModeReference)?.ToDefault();
                
                // reset fire mode ios
                foreach (var ioParameterModel in FireModeIoModels)
                {
                    // Each IO model clears its selected input. The list notification that follows
                    // lets listeners refresh.
                    ioParameterModel.ResetSelectedItem();
                }

                RaisePropertyChanged(nameof(FireModeIoModels));
            }

            // Raised for every value, since FireModeSetupApplicable is true only for 1.
            RaisePropertyChanged(nameof(FireModeSetupApplicable));
        }
    }
}
