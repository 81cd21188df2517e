/*
 * Drives the dry-well setup page from a device setting that says whether dry-well detection is
 * required. Changing that setting writes it back and sets the low-load mode parameter to 0 or 1.
 * The list of parameter models is built on first read and cached in a field. The handler on the
 * low-load mode parameter clears that cache, so the next read rebuilds the list for the current
 * mode. A second handler, on the PID enable parameter, refreshes the setup error message.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Fields.F600.DryWell;
using RENLEZA.Aoi.Coordinators;
using RENLEZA.Aoi.ExtensionMethods;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RENLEZA.Aoi.Coordinators.F600
{
    public sealed class DryWellSetupCoordinator :
        CoordinatorBase, IDryWellSetupCoordinator
    {
        private readonly ISettingsProvider _settingsProvider;
        private readonly IParameterModelFactory _parameterModelFactory;

        #region private members
        private readonly IParameter _pidSetupParameter;
        private readonly IParameter _dryWellLoadLoadParameter;
        /// <summary>
        /// Held as a long. Only 1 makes the configuration applicable; the first value comes from
        /// the device setting.
        /// </summary>
        private long _isDryWellDetectionRequired;
        private IEnumerable<IParameterModel> _dryWellModels;
        /// <summary>
        /// Key under which the detection choice is read and written as a device setting.
        /// </summary>
        private readonly string _dryWellSelectionSetting = "67FA9640-3237-409A-9F28-5C2245E855E8";

        #endregion // private members

        public DryWellSetupCoordinator(
            ISettingsProvider settingsProvider,
            ICachedParameterRepository cachedParameterRepository,
            IParameterModelFactory parameterModelFactory)
        {
            _settingsProvider = settingsProvider;
            _parameterModelFactory = parameterModelFactory;
            // Read before any parameter subscription, with 0L passed as the default.
            _isDryWellDetectionRequired = _settingsProvider.ReadDeviceSetting(_dryWellSelectionSetting, 0L);

            _dryWellLoadLoadParameter = cachedParameterRepository.Parameter(DryWellField.CmdqDryWellLowLoadMode);
            // Either parameter may be absent from the cached repository, so each subscription
            // happens only when the parameter was found.
            if (_dryWellLoadLoadParameter != null)
            {
                _dryWellLoadLoadParameter.PropertyChanged += DryWellLoadLoadParameterOnPropertyChanged;
            }
            _pidSetupParameter = cachedParameterRepository.Parameter(Fields.PidSetup.F600.PidEnableField.Pid1Enable);
            if (_pidSetupParameter != null)
            {
                _pidSetupParameter.PropertyChanged += PidSetupParameterOnPropertyChanged;
            }
        }

        /// <summary>
        /// Dropping the cache makes the next DryWellModels read rebuild the list for the new mode;
        /// the change notification makes bindings perform that read.
        /// </summary>
        private void DryWellLoadLoadParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                _dryWellModels = null;
                RaisePropertyChanged(nameof(DryWellModels));
            }
        }

        public string SetupErrorMessage
        {
            get
            {
                // The message shows only while the PID enable value equals zero; any other value
                // yields an empty string.
                if (_pidSetupParameter?.Value == Decimal.Zero)
                {
                    return Properties.Resources.FixedSpeedApplication_DryWell_ErrorMessage_Content;
                }

                return string.Empty;
            }
        }

        public long IsDryWellDetectionRequired
        {
            get { return _isDryWellDetectionRequired; }
            // The callback persists the new value, pushes it to the low-load mode parameter and
            // refreshes DryWellConfigurationApplicable.
            set { SetProperty(ref _isDryWellDetectionRequired, value, nameof(IsDryWellDetectionRequired), IsDryWellDetectionRequiredOnChanged); }
        }

        /// <summary>
        /// Only exactly 1 counts: a stored 2 is not applicable.
        /// </summary>
        public bool DryWellConfigurationApplicable => IsDryWellDetectionRequired == 1L;


        public IEnumerable<IParameterModel> DryWellModels
        {
            get
            {
                // Returns the cached list until the low-load mode handler clears it.
                if (_dryWellModels != null)
                {
                    return _dryWellModels;
                }

                // When the mode parameter holds 3, DryWellLowLoadPidReduction models are built as
                // well; otherwise only DryWellField models are built. ToList gives a mutable list
                // for the removals below.
                var dryWellModels = _dryWellLoadLoadParameter.Value == 3
                    ? _parameterModelFactory
                        .Build<DryWellField, DryWellLowLoadPidReduction>()
                        .ToList()
                    : _parameterModelFactory
                        .Build<DryWellField>()
                        .ToList();

                // For mode values 3 and 1, the restart-delay model is matched by name and dropped;
                // for any other value it stays.
                if (_dryWellLoadLoadParameter.Value == 3 || _dryWellLoadLoadParameter.Value == 1)
                {
                    dryWellModels.RemoveAll(x => x.Name.Equals(nameof(DryWellField.CmdqDryWellLowLoadRestartDelay)));
                }

                var parameter =
                    dryWellModels.GetParameter(DryWellField.CmdqDryWellLowLoadMode);

                if (parameter != null)
                {
                    // The low-load mode model's caption list is copied as key/name pairs, and
                    // every entry keyed 0 is removed. The page therefore cannot choose 0; only the
                    // code in IsDryWellDetectionRequiredOnChanged sets it.
                    var list = parameter.MnemonicCaptionList.Select(x => new NullableKeyValuePair<long, string>(x.Value, x.Name))
                        .ToList();
                    list.RemoveAll(x => x.Key == 0);
                    
                    parameter.OverrideMnemonicCaptionList(list);
                    
                }
                // Stored so that later reads return the same model instances.
                return _dryWellModels = dryWellModels;
            }
        }


        /// <summary>
        /// The setting is written first, then the mode parameter is set: a required value of 0
        /// gives mode 0, and any other value (1, say) gives mode 1.
        /// </summary>
        private void IsDryWellDetectionRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_dryWellSelectionSetting, IsDryWellDetectionRequired.ToString());
            _dryWellLoadLoadParameter.SetValue(IsDryWellDetectionRequired == 0 ? 0 : 1);
            RaisePropertyChanged(nameof(DryWellConfigurationApplicable));
        }

        /// <summary>
        /// Only Value changes matter, because SetupErrorMessage reads nothing else from the
        /// parameter.
        /// </summary>
        private void PidSetupParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(FenveZa.Parameters.IParameter.Value)))
            {
                RaisePropertyChanged(nameof(SetupErrorMessage));
            }
        }
    }
}
