/*
 * Builds and maintains the parameter models for each drive or option-slot encoder port, and
 * rebuilds them when feedback settings, the encoder type, linear feedback or the option-module
 * selection change. A derived class assigns EncoderModels and then calls
 * SetAvailabilityAndInitialize. That call marks each port available through helper predicates,
 * attaches handlers to the type and linear-feedback parameters, and then builds every group of
 * setup models. Each group's fields come from an enum, filtered through a repository map keyed by
 * linear flag, device port and selected encoder type. Encoder model parameter changes are
 * re-raised as EncoderConfigurationChanged.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.FeedbackService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;

namespace FenveZa.GuidedSetup.Shared.Services.SlotEncoderService
{
    public abstract class SlotEncoderServiceBase : BindableBase, IDisposable
    {
        private readonly ISlotEncoderDataRepository _dataRepository;
        private readonly IConnectDevice _connectDevice;
        private readonly IEncoderSetupHelper _encoderSetupHelper;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IFeedbackCoreService _feedbackCoreService;

        public event EventHandler<EncoderModelParameterChangedEventArgs> EncoderConfigurationChanged;

        protected SlotEncoderServiceBase(ISlotEncoderDataRepository dataRepository,
                                         IConnectDevice connectDevice,
                                         IEncoderSetupHelper encoderSetupHelper,
                                         IParameterModelFactory parameterModelFactory,
                                         IFeedbackCoreService feedbackCoreService,
                                         IOptionModuleService optionModuleService)
        {
            _dataRepository = dataRepository;
            _connectDevice = connectDevice;
            _encoderSetupHelper = encoderSetupHelper;
            _parameterModelFactory = parameterModelFactory;
            _feedbackCoreService = feedbackCoreService;

            // Both handlers rebuild from EncoderModels, so a derived class must assign it before
            // either event can fire.
            _feedbackCoreService.PropertyChanged += FeedbackCoreServiceOnPropertyChanged;
            optionModuleService.OptionModuleSelectedDeviceChanged += OptionModuleServiceOnOptionModuleSelectedDeviceChanged;
        }

        private IEncoderModel _encoderModelSlot0Port1;

        public IEncoderModel EncoderModelSlot0Port1
        {
            get
            {
                // Cached on the first read that finds a model on drive port P1. A null result is
                // looked up again on the next read, but a later reassignment of EncoderModels does
                // not refresh a cached model.
                return _encoderModelSlot0Port1 ?? (_encoderModelSlot0Port1 = EncoderModels.FirstOrDefault(e => e.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1));
            }
        }
        public IEnumerable<IEncoderModel> EncoderModels { get; protected set; }

        protected void SetAvailabilityAndInitialize()
        {
            // Takes the first drive-port entry whose DriveID matches the connected device's
            // classifier. It is null when none matches, and that null is passed to every
            // availability predicate.
            var drivePort = _dataRepository.GetDrivePortsMap().FirstOrDefault(x => _connectDevice.Classifier.IsOneOf(x.DriveID));
            // Each of slots 1 to 3 is null when there is no underlying device.
            var slot1 = _connectDevice.UnderlyingDevice?.Slot(1);
            var slot2 = _connectDevice.UnderlyingDevice?.Slot(2);
            var slot3 = _connectDevice.UnderlyingDevice?.Slot(3);
            foreach (var availableFunc in _encoderSetupHelper.IsEncoderAvailable)
            {
                // First throws if no model has the helper key's port order, so every key in
                // IsEncoderAvailable needs a matching model.
                EncoderModels.First(e => e.EncoderDrivePortOrder == availableFunc.Key).IsAvailable = availableFunc.Value.Invoke(drivePort, slot1, slot2, slot3);
            }

            // Registration must come before building, because it sets DevicePortNumber and
            // TypeModels, which SelectedEncoderNameSetter and BuildModels read.
            RegisterEncoderModelEvents();
            BuildAllEncoderParameterModels();
        }

        private void RegisterEncoderModelEvents()
        {
            // Handlers are removed before being added, so repeated calls after option-module
            // changes never attach them twice.
            foreach (var encoderModel in EncoderModels)
            {
                // An unavailable model is left untouched and keeps whatever port and models an
                // earlier pass gave it.
                if (!encoderModel.IsAvailable)
                {
                    continue;
                }

                encoderModel.DevicePortNumber = GetEncoderDrivePort(encoderModel.SlotNumber, encoderModel.PortNumber);
                encoderModel.EncoderModelParameterChanged -= EncoderModelParameterChanged;
                encoderModel.EncoderModelParameterChanged += EncoderModelParameterChanged;

                encoderModel.TypeModels = this.BuildModelsByPort<EncoderViewEncoderTypeField>(encoderModel);
                // An empty or null list gives null, and more than one type model on a port makes
                // SingleOrDefault throw.
                var parameter = encoderModel.TypeModels?.SingleOrDefault();
                if (parameter == null)
                {
                    // Skips only this model; later ports still get their type and linear-feedback
                    // models.
                    continue;
                }

                // Narrows the type choices to the captions that IsRequiredEncoderType accepts,
                // keeping each value with its name.
                var mnemonics = parameter.MnemonicCaptionList
                                         .Where(x => _encoderSetupHelper.IsRequiredEncoderType.Invoke(x.Value))
                                         .Select(x => new NullableKeyValuePair<long, string>(x.Value, x.Name)).ToList();
                parameter.OverrideMnemonicCaptionList(mnemonics);
                parameter.PropertyChanged -= OnEncoderTypeParameterValueChanged;
                parameter.PropertyChanged += OnEncoderTypeParameterValueChanged;

                encoderModel.LinearFeedbackModels = this.BuildModelsByPort<EncoderViewLinearFeedbackField>(encoderModel);
                var linearFeedbackParameter = encoderModel.LinearFeedbackModels?.SingleOrDefault();
                // The type handler stays attached even when no single linear-feedback model
                // exists.
                if (linearFeedbackParameter == null)
                {
                    continue;
                }

                linearFeedbackParameter.PropertyChanged -= OnP1LinearFeedbackParameterValueChanged;
                linearFeedbackParameter.PropertyChanged += OnP1LinearFeedbackParameterValueChanged;
            }
        }

        /// <summary>
        /// Unlike registration, this covers every model, available or not. Each model's encoder
        /// type is resolved first, because BuildModels uses it to pick the parameter map.
        /// </summary>
        protected virtual void BuildAllEncoderParameterModels()
        {
            foreach (var model in EncoderModels)
            {
                SelectedEncoderNameSetter(model);

                model.AnalogueThermistorSetupModels = this.BuildModels<AnalogueThermistorSetupField>(model);
                model.ThermistorSetupModels = this.BuildModels<EncoderThermistorSetupField>(model);
                model.AdvancedSetupModels = this.BuildModels<EncoderAdvancedSetupField>(model);
                model.SetupModels = this.BuildModels<EncoderSetupField>(model);
                model.AutoConfigurationModels = this.BuildModels<EncoderAutoConfigurationSetupField>(model);
                model.EncoderBitsModels = this.BuildModels<EncoderBitsSetupField>(model);
            }

            // Observers re-read both the full list and the cached P1 model after a rebuild.
            RaisePropertyChanged(nameof(EncoderModels));
            RaisePropertyChanged(nameof(EncoderModelSlot0Port1));
        }

        private void SelectedEncoderNameSetter(IEncoderModel model)
        {
            var parameterModel = model.TypeModels?.FirstOrDefault();
            // Finds the caption whose value equals the type parameter's current integer. No type
            // model or no match gives EncoderType.None, and two captions with that value make
            // SingleOrDefault throw.
            var value = parameterModel?.MnemonicCaptionList.SingleOrDefault(x => x.Value == parameterModel.Value.AsInt);
            if (value == null)
            {
                model.SelectedEncoderType = EncoderType.None;
            }
            else
            {
                // The helper maps the port number and the chosen caption value to an EncoderType.
                model.SelectedEncoderType = _encoderSetupHelper.EncoderTypeMap(model.PortNumber, value.Value);
            }
        }

        private IEnumerable<IParameterModel> BuildModels<TEnum>(IEncoderModel model)
            where TEnum : Enum
        {
            var map = EnumHelper.GetEnumValueNamePairs<TEnum>();
            var fullMap = _dataRepository.GetEncoderParametersMap();
            var isLinear = _feedbackCoreService.IsLinear;
            // Only one entry may match the linear flag, device port and encoder type. No match
            // keeps every field, and several matches throw.
            var currentMap = fullMap.SingleOrDefault(x =>
                x.IsLinear == isLinear
                && x.DevicePortNumber == model.DevicePortNumber
                && x.EncoderType == model.SelectedEncoderType);

            IDictionary<int, string> finalMap;
            if(currentMap != null) {
                // Keeps the fields whose string is flagged true in the entry's ParameterMap. For
                // example, fields {1:A, 2:B} with A true and B false leave only {1:A}.
                finalMap = map.Where(x => currentMap.ParameterMap[map[x.Key]])
                        .ToDictionary(x => x.Key, x => x.Value);
            }
            else
            {
                finalMap = map;
            }
            
            // Sorting by integer key makes the fields follow the enum value order whatever order
            // the dictionary enumerates in.
            var fields = finalMap.Keys.OrderBy(x => x).Select(key => finalMap[key]).ToList();
            // Each field is resolved through the model's own parameter lookup.
            return _parameterModelFactory.Build(fields, model.FindParameterByNameFunc);
        }

        private IEnumerable<IParameterModel> BuildModelsByPort<TEnum>(IEncoderModel model)
            where TEnum : Enum
        {
            // A model on an option slot that is not present gets no models (null), so
            // RegisterEncoderModelEvents skips it.
            if (model.SlotNumber > 0 && !_connectDevice.Slots.ContainsKey(model.SlotNumber))
            {
                return null;
            }

            // Port 1 selects the port-1 map and any other port selects the other map; the fields
            // are ordered by key.
            var modelFields = _dataRepository.GetEncoderSetupParameterMap<TEnum>(model.PortNumber == 1)
                                             .OrderBy(x => x.Key)
                                             .Select(kvp => kvp.Value).ToList();
            return _parameterModelFactory.Build(modelFields, model.FindParameterByNameFunc).ToList();
        }

        /// <summary>
        /// Slot 0 is the drive itself, where port 1 gives DriveP1 and any other port gives DriveP2.
        /// On an option slot, a module matching 65642 gives UniversalP1 or UniversalP2 the same
        /// way, and any other module gives SiP1 whatever the port.
        /// </summary>
        private DevicePortNumber GetEncoderDrivePort(int slotNumber, int portNumber)
        {
            if (slotNumber == 0)
            {
                if (portNumber == 1)
                {
                    return DevicePortNumber.DriveP1;
                }

                return DevicePortNumber.DriveP2;
            }

            if (Products.IsOneOf(_connectDevice.Slots[slotNumber].Device.Classifier, 65642))
            {
                if (portNumber == 1)
                {
                    return DevicePortNumber.UniversalP1;
                }

                return DevicePortNumber.UniversalP2;
            }

            return DevicePortNumber.SiP1;
        }

        private void EncoderModelParameterChanged(object sender, EncoderModelParameterChangedEventArgs e)
        {
            EncoderConfigurationChanged?.Invoke(this, e);
        }

        private void OnP1LinearFeedbackParameterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whichever port's linear-feedback parameter raised the event, and whatever property
            // changed, only the P1 model is touched.
            var model = EncoderModelSlot0Port1;
            if (_feedbackCoreService.IsLinear && _feedbackCoreService.IsDualEncoder)
            {
                // Sets the P1 normalisation turns to 16 only when feedback is both linear and
                // dual-encoder, and only if the parameter is found.
                model.FindParameterByNameFunc(Fields.Encoder.EncoderNormalisationTurnsField.P1NormalisationTurns.ToString())?.SetValue(16);
            }

            // Only the P1 setup models are rebuilt, and the other model groups keep their state.
            model.SetupModels = this.BuildModels<EncoderSetupField>(model);
        }

        private void OptionModuleServiceOnOptionModuleSelectedDeviceChanged(object sender, OptionModuleSelectedDeviceChangedEventArgs e)
        {
            // A new option-module device can change which slots hold which modules, so
            // availability, registration and every model are redone.
            SetAvailabilityAndInitialize();
        }

        private void OnEncoderTypeParameterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property notifications from the type parameter are ignored, and any value
            // change rebuilds the models of every port.
            if (Equals(e.PropertyName, nameof(IParameterModel.Value)))
            {
                BuildAllEncoderParameterModels();
            }
        }

        private void FeedbackCoreServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only dual-encoder and basic closed-loop changes trigger a rebuild; other property
            // names are ignored.
            if (Equals(e.PropertyName, nameof(IFeedbackCoreService.IsDualEncoder)) ||
                Equals(e.PropertyName, nameof(IFeedbackCoreService.IsBasicClosedLoopSetup)))
            {
                BuildAllEncoderParameterModels();
            }
        }

        public virtual void Dispose()
        {
            // A null EncoderModels means nothing was built, so there is nothing to detach.
            if (EncoderModels == null)
            {
                return;
            }

            foreach (var model in EncoderModels)
            {
                // The check covers both a null and an empty list.
                if (model.LinearFeedbackModels?.Any() != true)
                {
                    continue;
                }

                foreach (var linearFeedbackModel in model.LinearFeedbackModels)
                {
                    // Only the linear-feedback handlers are detached here.
                    linearFeedbackModel.PropertyChanged -= OnP1LinearFeedbackParameterValueChanged;
                }
            }
        }
    }
}
