/*
 * Drives the closed-loop PID setup step. The constructor reads four stored selections, one PID
 * reference source and three 0/1 flags, and exposes them as bindable properties. Setting one of
 * these properties passes its ...OnChanged handler to SetProperty. Each handler writes the new
 * value back to settings, then changes the matching parameters through the cached repository or
 * through the lazily built model lists. Applicability flags are worked out from the stored
 * selections on each read. A PropertyChanged subscription to the hand-off-auto coordinator keeps
 * PidSetupApplicable notifications in step with its SelectedAutoReference.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RENLEZA.Aoi.Coordinators.HandOffAuto.H300;
using RENLEZA.Aoi.Enums.H300;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.PidSetup.H300;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Repositories;
using FenveZa.Connect.Extensions;

namespace RENLEZA.Aoi.Coordinators.Pid.H300
{
    public class PidSetupCoordinator : CoordinatorBase, IPidSetupCoordinator
    {
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly HandOffAuto.H300.IHandOffAutoSetupCoordinator _handOffAutoSetupCoordinator;
        private readonly IParameterHelper _parameterHelper;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        /// <summary>
        /// Each settings key is read once in the constructor and written again in its handler. Both
        /// places use the same field, so changing a key's text means stored selections under the
        /// old key are no longer read back.
        /// </summary>
        private readonly string _differentialGainsSelectionSetting = "2EB0CA50-0EE8-42BC-B12F-CEE06929C1A6";
        /// <summary>
        /// These long fields hold the user's selections. Only 0 and 1 have meaning in the handlers
        /// and applicability checks below.
        /// </summary>
        private long _differentialGainRequired;
        /// <summary>
        /// Model lists are built on first access and cached, so later reads return the same model
        /// instances rather than building new ones.
        /// </summary>
        private IEnumerable<IParameterModel> _diffGainModels;
        private IEnumerable<IParameterModel> _outputScalingModels;
        private readonly string _pidErrorResponseInsertedSelectionSetting = "5AA8EE92-0AC4-440E-9FAA-7DA9A4B3AB4E";
        private long _pidErrorResponseInverted;
        private IEnumerable<IParameterModel> _pidFeedbackModels;
        private readonly string _pidOutputLimitRequiredSelectionSetting = "08B44DE5-DB11-401C-A3EE-CBC7F8391C04";
        private long _pidOutputScalingRequired;
        private IEnumerable<IParameterModel> _pidReferenceAnalogModels;
        private IEnumerable<IParameterModel> _pidReferenceFixedModels;
        private PidReferenceType _pidReferenceSource;
        private readonly string _pidReferenceSourceSelectionSetting = "CAA7ABBB-8A72-4EDA-AA76-CB3CC17A4868";

        public PidSetupCoordinator(IParameterModelFactory parameterModelFactory,
            HandOffAuto.H300.IHandOffAutoSetupCoordinator handOffAutoSetupCoordinator, ISettingsProvider settingsProvider,
            ICachedParameterRepository cachedParameterRepository, IParameterHelper parameterHelper)
        {
            _parameterModelFactory = parameterModelFactory;
            _handOffAutoSetupCoordinator = handOffAutoSetupCoordinator;
            _settingsProvider = settingsProvider;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterHelper = parameterHelper;
            // Needed so that PidSetupApplicable, which is derived from the other coordinator's
            // state, raises its own change notification when that state changes.
            _handOffAutoSetupCoordinator.PropertyChanged += HandOffAutoSetupCoordinatorOnPropertyChanged;
            // Fields are assigned directly rather than through the properties, so no OnChanged
            // handler runs and nothing is written back during construction. Missing settings fall
            // back to FixedReference and 0.
            _pidReferenceSource = _settingsProvider.ReadDeviceSettingEnum(_pidReferenceSourceSelectionSetting,
                PidReferenceType.FixedReference);
            _differentialGainRequired = _settingsProvider.ReadDeviceSetting(_differentialGainsSelectionSetting, 0L);
            _pidOutputScalingRequired = _settingsProvider.ReadDeviceSetting(_pidOutputLimitRequiredSelectionSetting, 0L);
            _pidErrorResponseInverted = _settingsProvider.ReadDeviceSetting(_pidErrorResponseInsertedSelectionSetting,
                0L);
        }

        /// <summary>
        /// Only re-evaluated by bindings when HandOffAutoSetupCoordinatorOnPropertyChanged raises
        /// the notification for it.
        /// </summary>
        public bool PidSetupApplicable =>
            _handOffAutoSetupCoordinator.SelectedAutoReference == AutoModeReferenceType.ClosedLoopPID;

        /// <summary>
        /// ToList materialises the factory result once. Without it, each enumeration could rebuild
        /// the models and lose values set on earlier instances.
        /// </summary>
        public IEnumerable<IParameterModel> PidFeedbackModels => _pidFeedbackModels ?? (_pidFeedbackModels =
            _parameterModelFactory.Build<PidFeedbackField>().ToList());

        public PidReferenceType PidReferenceSource
        {
            get { return _pidReferenceSource; }
            set { SetProperty(ref _pidReferenceSource, value, "PidReferenceSource", PidReferenceSourceOnChanged); }
        }

        public IEnumerable<IParameterModel> PidReferenceFixedModels => _pidReferenceFixedModels ?? (_pidReferenceFixedModels =
            _parameterModelFactory.Build<PidReferenceFixedFields>().ToList());

        public IEnumerable<IParameterModel> PidReferenceAnalogModels => _pidReferenceAnalogModels ?? (_pidReferenceAnalogModels =
            _parameterModelFactory.Build<PidReferenceAnalogField>().ToList());

        /// <summary>
        /// Holds the value of the user's selection for the request specifying whether differential gain is required
        /// </summary>
        public long IsDifferentialGainRequired
        {
            get { return _differentialGainRequired; }
            set { SetProperty(ref _differentialGainRequired, value, "IsDifferentialGainRequired", DifferentialGainRequiredOnChanged); }
        }

        /// <summary>
        /// Unlike the other model lists, this one is not cached, so every read calls the factory
        /// again.
        /// </summary>
        public IEnumerable<IParameterModel> PropIntGainModels => _parameterModelFactory.Build<PidPropIntGainsField>();

        /// <summary>
        /// Boolean to indicate whether the differential gain model should be applied based on the user's selection of
        /// IsDifferentialGainRequired
        /// </summary>
        public bool DiffGainSetupApplicable => IsDifferentialGainRequired == 1 ? true : false;

        public IEnumerable<IParameterModel> DiffGainModels => _diffGainModels ?? (_diffGainModels =
            _parameterModelFactory.Build<PidDiffGainsField>().ToList());

        /// <summary>
        /// Holds the value of the user's selection for the request specifying whether PID Error response is to be inverted
        /// </summary>
        public long PidErrorResponseInverted
        {
            get { return _pidErrorResponseInverted; }
            set { SetProperty(ref _pidErrorResponseInverted, value, "PidErrorResponseInverted", PidErrorResponseInvertedOnChanged); }
        }

        /// <summary>
        /// Holds the value of the user's selection for the request specifying whether PID Output Limitng Required
        /// </summary>
        public long PidOutputLimitingRequired
        {
            get { return _pidOutputScalingRequired; }
            set { SetProperty(ref _pidOutputScalingRequired, value, "PidOutputLimitingRequired", IsOutputScalingRequiredOnChanged); }
        }

        /// <summary>
        /// Only exactly 1 enables the step. A stored value of 2, for example, hides it, and the
        /// handler below does not reset the limits either, because it only acts on 0.
        /// </summary>
        public bool PidOutputLimitingSetupApplicable => PidOutputLimitingRequired == 1 ? true : false;

        public IEnumerable<IParameterModel> PidOutputLimitingModels => _outputScalingModels ?? (_outputScalingModels =
            _parameterModelFactory.Build<PidOutputLimitingField>().ToList()); //converted to list to prevent multiple invocations

        private void HandOffAutoSetupCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched by the property name as a string, so renaming SelectedAutoReference on the
            // other coordinator would silently stop this notification.
            if (Equals(e.PropertyName, "SelectedAutoReference"))
            {
                RaisePropertyChanged("PidSetupApplicable");
            }
        }
      
        /// <summary>
        /// Writes the setting for the user selection and sets the appropriate parameters, based upon the user's selection
        /// </summary> 
        private void PidReferenceSourceOnChanged()
        {
            // The selection is persisted before any parameter is touched, so the stored setting is
            // already updated even if a parameter write below fails.
            _settingsProvider.WriteDeviceSettingEnum(_pidReferenceSourceSelectionSetting, PidReferenceSource);  
            var pid1RefSource = _cachedParameterRepository.Parameter(PidReferenceField.Pid1RefSource);
            // Every value other than FixedReference falls into the analog branch.
            if (PidReferenceSource == PidReferenceType.FixedReference) //Fixed
            {
                pid1RefSource.SetValue(new FenveZa.Parameters.Values.PValue(0, 3));
            }
            else //Analog
            {
                pid1RefSource.SetValue((FenveZa.Parameters.Values.PValue)7.002m);
                // The digital reference is only written in the analog branch. Switching back to
                // Fixed leaves it at whatever this branch last set.
                var pid1DigitalRef = _cachedParameterRepository.Parameter(PidReferenceField.Pid1DigitalRef);
                pid1DigitalRef.SetValue(new FenveZa.Parameters.Values.PValue(0, 2)); //sets to 0.00 = 0
            }
        }

        /// <summary>
        /// Writes the setting for the user selection of AddDifferentialGain request and reverts the differential gain parameter to its defaults, if required
        /// </summary>
        private void DifferentialGainRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_differentialGainsSelectionSetting,
                IsDifferentialGainRequired.ToString());
            // Only 0 reverts the gain. Reading DiffGainModels here builds and caches that list if
            // the UI has not yet done so.
            if (IsDifferentialGainRequired == 0)
            {
                var differentialGain = DiffGainModels.GetParameter(PidDiffGainsField.Pid1DifferentialGain);
                _parameterHelper.ToDefault(differentialGain);
            }
            // Raised for every new value, so the differential-gain section shows or hides even
            // when no reset happened.
            RaisePropertyChanged("DiffGainSetupApplicable");
        }

        /// <summary>
        /// Writes the setting for the user selection of PidOutputScalingRequired request and reverts the PID Output limiting parameters to its defaults, if required
        ///        The Defaults are being set explicitly as on H300 the Minimum value of P120 and P121 are not equal to 0F and 100% respectively
        /// </summary>
        private void IsOutputScalingRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_pidOutputLimitRequiredSelectionSetting,
                PidOutputLimitingRequired.ToString());
            if (PidOutputLimitingRequired == 0)
            {
                // Both limits are fetched from the cached PidOutputLimitingModels list, so the
                // model instances already shown receive these new values.
                PidOutputLimitingModels.GetParameter(PidOutputLimitingField.Pid1OutputLowerLimit).SetValue((FenveZa.Parameters.Values.PValue)0.00m);
                PidOutputLimitingModels.GetParameter(PidOutputLimitingField.Pid1OutputUpperLimit).ToDefault();
             }
            RaisePropertyChanged("PidOutputLimitingSetupApplicable");
        }

        /// <summary>
        /// Handles whether to invert the PID Error response or not
        /// </summary>
        private void PidErrorResponseInvertedOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_pidErrorResponseInsertedSelectionSetting,
                PidErrorResponseInverted.ToString());

            // Both parameters are looked up before branching. Each write is null-checked on its
            // own, so a missing one does not stop the other from being set.
            var p1RefInvert = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1RefInvert);
            var p1FbkInvert = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1FbkInvert);

            // Both invert parameters always get the same value, 0 for 0 and 1 for 1. Any other
            // selection is still saved to settings but leaves both parameters unchanged.
            if (PidErrorResponseInverted == 0)
            {               
                if (p1RefInvert != null)
                {
                    p1RefInvert.SetValue((FenveZa.Parameters.Values.PValue)0m);
                }

                if (p1FbkInvert != null)
                {
                    p1FbkInvert.SetValue((FenveZa.Parameters.Values.PValue)0m);
                }
               
            }
            else if (PidErrorResponseInverted == 1)
            {
                if (p1RefInvert != null)
                {
                    p1RefInvert.SetValue((FenveZa.Parameters.Values.PValue)1m);
                }

                if (p1FbkInvert != null)
                {
                    p1FbkInvert.SetValue((FenveZa.Parameters.Values.PValue)1m);
                }
               
            }
        }
    }
}
