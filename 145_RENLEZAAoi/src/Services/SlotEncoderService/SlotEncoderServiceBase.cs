/*
 * Shared engine for encoder port services: it works out which port models are available on the
 * connected drive and its option slots, then builds each model's parameter groups from repository
 * maps. SetAvailabilityAndInitialize is the entry point a derived class calls once its
 * EncoderModels list is set. It marks availability, wires the encoder-type and linear-feedback
 * handlers, then calls the virtual BuildAllEncoderParameterModels. After that, events drive the
 * rebuilds: an option-module change re-runs the whole pass, and changes of encoder type, feedback
 * flags or the linear-feedback toggle rebuild some or all groups.
 */
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Enum = System.Enum;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RENLEZA.Aoi.Services.SlotEncoderService;

public abstract class SlotEncoderServiceBase : BindableBase
{
    /// <summary>
    /// Module id compared with an option slot's device classifier to tell a universal encoder
    /// module apart from other modules.
    /// </summary>
    private const int UniversalEncoderModuleId = 65642;

    private readonly IDataRepository _dataRepository;
    private readonly IConnectDevice _connectDevice;
    private readonly IEncoderSetupHelper _encoderSetupHelper;
    private readonly IParameterModelFactory _parameterModelFactory;
    private readonly IFeedbackCoreService _feedbackCoreService;

    private IEncoderModel _encoderModelSlot0Port1;

    protected SlotEncoderServiceBase(
        IDataRepository dataRepository,
        IConnectDevice connectDevice,
        IEncoderSetupHelper encoderSetupHelper,
        IParameterModelFactory parameterModelFactory,
        IFeedbackCoreService feedbackCoreService,
        IOptionModuleService optionModuleService
    )
    {
        _dataRepository = dataRepository;
        _connectDevice = connectDevice;
        _encoderSetupHelper = encoderSetupHelper;
        _parameterModelFactory = parameterModelFactory;
        _feedbackCoreService = feedbackCoreService;
        // The handlers enumerate EncoderModels, which throws while that list is still null.
        _feedbackCoreService.PropertyChanged += FeedbackCoreServiceOnPropertyChanged;
        optionModuleService.OptionModuleSelectedDeviceChanged += OptionModuleServiceOnOptionModuleSelectedDeviceChanged;
    }

    /// <summary>
    /// The result is cached on the first successful lookup; until a DriveP1 model is found, the
    /// lookup runs again on each access.
    /// </summary>
    public IEncoderModel EncoderModelSlot0Port1 => _encoderModelSlot0Port1 ??=
        EncoderModels.FirstOrDefault(e => e.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1);

    public IEnumerable<IEncoderModel> EncoderModels { get; protected set; }

    public event EventHandler<EncoderModelParameterChangedEventArgs> EncoderConfigurationChanged;

    protected void SetAvailabilityAndInitialize()
    {
        // Takes the first drive ports map entry whose DriveID matches the connected device's
        // classifier; this may be null and is passed as-is to the availability functions.
        var driveDevice = _dataRepository.GetDrivePortsMap().FirstOrDefault(x => _connectDevice.Classifier.IsOneOf(x.DriveID));

        // Each slot device is null when there is no underlying device.
        var slot1 = _connectDevice.UnderlyingDevice?.Slot(1);
        var slot2 = _connectDevice.UnderlyingDevice?.Slot(2);
        var slot3 = _connectDevice.UnderlyingDevice?.Slot(3);
        foreach (var availableFunc in _encoderSetupHelper.IsEncoderAvailable)
        {
            // First throws if EncoderModels has no model for a port listed in IsEncoderAvailable.
            EncoderModels.First(e => e.EncoderDrivePortOrder == availableFunc.Key).IsAvailable =
                availableFunc.Value(driveDevice, slot1, slot2, slot3);
        }

        // Registration must come first: it sets DevicePortNumber and TypeModels, which the build
        // step uses to pick its map and the selected encoder type.
        RegisterEncoderModelEvents();
        BuildAllEncoderParameterModels();
    }

    private void RegisterEncoderModelEvents()
    {
        foreach (var encoderModel in EncoderModels)
        {
            // Unavailable ports keep whatever port number, handlers and type models they had
            // before.
            if (!encoderModel.IsAvailable)
            {
                continue;
            }

            encoderModel.DevicePortNumber = GetEncoderDrivePort(encoderModel.SlotNumber, encoderModel.PortNumber);

            // Removing before adding keeps exactly one subscription when this pass runs again
            // after an option-module change.
            encoderModel.EncoderModelParameterChanged -= EncoderModelParameterChanged;
            encoderModel.EncoderModelParameterChanged += EncoderModelParameterChanged;

            encoderModel.TypeModels = BuildModelsByPort<EncoderViewEncoderTypeField>(encoderModel);
            var encoderTypeParameterModel = encoderModel.TypeModels?.SingleOrDefault();
            if (encoderTypeParameterModel == null)
            {
                // Skips only this port; later ports still get their type and linear-feedback
                // models.
                continue;
            }

            // Narrows the encoder type choices to those the helper marks as required, keeping each
            // value and its name.
            var encoderTypeEnums = encoderTypeParameterModel.MnemonicCaptionList
                .Where(x => _encoderSetupHelper.IsRequiredEncoderType(x.Value)).Select(x =>
                    new NullableKeyValuePair<long, string>(x.Value, x.Name)).ToList();
            encoderTypeParameterModel.OverrideMnemonicCaptionList(encoderTypeEnums);

            encoderTypeParameterModel.PropertyChanged -= OnEncoderTypeParameterValueChanged;
            encoderTypeParameterModel.PropertyChanged += OnEncoderTypeParameterValueChanged;

            encoderModel.LinearFeedbackModels = BuildModelsByPort<EncoderViewLinearFeedbackField>(encoderModel);
            var linearFeedbackToggleModel = encoderModel.LinearFeedbackModels?.SingleOrDefault();
            if (linearFeedbackToggleModel == null)
            {
                continue;
            }

            linearFeedbackToggleModel.PropertyChanged -= OnP1LinearFeedbackParameterValueChanged;
            linearFeedbackToggleModel.PropertyChanged += OnP1LinearFeedbackParameterValueChanged;
        }
    }

    /// <summary>
    /// Rebuilds every group for every model, available or not, from the current selected type,
    /// DevicePortNumber and IsLinear, then notifies listeners of both model properties.
    /// </summary>
    protected virtual void BuildAllEncoderParameterModels()
    {
        foreach (var encoderModel in EncoderModels)
        {
            // Must run before the groups below, because BuildModels picks its map by
            // SelectedEncoderType.
            SelectedEncoderNameSetter(encoderModel);
            encoderModel.ThermistorSetupModels = BuildModels<EncoderThermistorSetupField>(encoderModel);
            encoderModel.AdvancedSetupModels = BuildModels<EncoderAdvancedSetupField>(encoderModel);
            encoderModel.SetupModels = BuildModels<EncoderSetupField>(encoderModel);
            encoderModel.AutoConfigurationModels = BuildModels<EncoderAutoConfigurationSetupField>(encoderModel);
            encoderModel.EncoderBitsModels = BuildModels<EncoderBitsSetupField>(encoderModel);
        }

        RaisePropertyChanged(nameof(EncoderModels));
        RaisePropertyChanged(nameof(EncoderModelSlot0Port1));
    }

    /// <summary>
    /// Finds the caption entry matching the type parameter's current value and maps it, with the
    /// port number, to an EncoderType. No type models or no matching entry gives None, and
    /// SingleOrDefault throws if two entries share the value.
    /// </summary>
    private void SelectedEncoderNameSetter(IEncoderModel model)
    {
        var parameterModel = model.TypeModels?.FirstOrDefault();
        var enumItem = parameterModel?.MnemonicCaptionList
            .SingleOrDefault(x => x.Value == parameterModel.Value.AsInt);
        if (enumItem == null)
        {
            model.SelectedEncoderType = EncoderType.None;
            return;
        }

        model.SelectedEncoderType = _encoderSetupHelper.EncoderTypeMap(model.PortNumber, enumItem.Value);
    }

    /// <summary>
    /// Takes all names of TEnum and, when one repository map matches IsLinear, DevicePortNumber and
    /// SelectedEncoderType, keeps only the names flagged true in its ParameterMap. For example,
    /// enum values {1: A, 2: B} with ParameterMap {A: true, B: false} give [A]; with no matching
    /// map, [A, B] is built in ascending enum value order.
    /// </summary>
    private IEnumerable<IParameterModel> BuildModels<TEnum>(IEncoderModel model)
        where TEnum : Enum
    {
        var map = EnumHelper.GetEnumValueNamePairs<TEnum>();

        var allMap = _dataRepository.GetEncoderParametersMap();

        var isLinear = _feedbackCoreService.IsLinear;
        // SingleOrDefault throws if more than one map entry matches.
        var currentMap = allMap.SingleOrDefault(x =>
            x.IsLinear == isLinear
            && x.DevicePortNumber == model.DevicePortNumber
            && x.EncoderType == model.SelectedEncoderType);

        IDictionary<int, string> finalMap = currentMap != null
            ? map.Where(x => currentMap.ParameterMap[map[x.Key]]).ToDictionary(x => x.Key, x => x.Value)
            : map;

        var orderedParams = finalMap.Keys.OrderBy(x => x).Select(key => finalMap[key]).ToList();

        return _parameterModelFactory.Build(orderedParams, model.FindParameterByNameFunc);
    }

    /// <summary>
    /// Returns null for a slot number above zero that the device does not report; otherwise it
    /// builds the TEnum parameters for port 1 or for the other port, in key order.
    /// </summary>
    private IEnumerable<IParameterModel> BuildModelsByPort<TEnum>(IEncoderModel model)
        where TEnum : Enum
    {
        if (model.SlotNumber > 0 && !_connectDevice.Slots.ContainsKey(model.SlotNumber))
        {
            return null;
        }

        var uniquePortEncoderSetupMap = _dataRepository.GetEncoderSetupParameterMap<TEnum>(model.PortNumber == 1);
        var orderedParams = uniquePortEncoderSetupMap.OrderBy(x => x.Key).Select(kvp => kvp.Value).ToList();
        return _parameterModelFactory.Build(orderedParams, model.FindParameterByNameFunc).ToList();
    }

    /// <summary>
    /// Drive ports are told apart by port number alone, and option slots by their module. For
    /// example, slot 2 holding the universal encoder module with port 2 gives UniversalP2, while
    /// any other module gives SiP1 whatever the port.
    /// </summary>
    private DevicePortNumber GetEncoderDrivePort(int slotNumber, int portNumber)
    {
        if(slotNumber == 0 && portNumber == 1)
        {
            return DevicePortNumber.DriveP1;
        }

        if(slotNumber == 0 && portNumber != 1)
        {
            return DevicePortNumber.DriveP2;
        }

        if(_connectDevice.Slots[slotNumber].Device.Classifier.IsOneOf(UniversalEncoderModuleId))
        {
            if(portNumber == 1)
            {
                return DevicePortNumber.UniversalP1;
            }
            else
            {
                return DevicePortNumber.UniversalP2;
            }
        }

        return DevicePortNumber.SiP1;
    }

    private void EncoderModelParameterChanged(object sender, EncoderModelParameterChangedEventArgs e)
    {
        EncoderConfigurationChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Runs for any property change of a port's linear-feedback toggle, not only Value, and always
    /// rebuilds SetupModels of the drive's first-port model. When feedback is both linear and
    /// dual-encoder, it first writes 16 into that model's P1NormalisationTurns parameter, if one is
    /// found.
    /// </summary>
    private void OnP1LinearFeedbackParameterValueChanged(object sender, PropertyChangedEventArgs e)
    {
        var firstModel = EncoderModelSlot0Port1;

        const decimal linearScale = 16;
        if (_feedbackCoreService.IsLinear && _feedbackCoreService.IsDualEncoder)
        {
            var normalisationTurnsParam = firstModel.FindParameterByNameFunc(EncoderNormalisationTurnsField.P1NormalisationTurns.ToString());
            normalisationTurnsParam?.SetValue((PValue)linearScale);
        }

        firstModel.SetupModels = BuildModels<EncoderSetupField>(firstModel);
    }

    /// <summary>
    /// A new option-module selection re-runs availability, registration and the full build.
    /// </summary>
    private void OptionModuleServiceOnOptionModuleSelectedDeviceChanged(object sender,
        OptionModuleSelectedDeviceChangedEventArgs e)
    {
        SetAvailabilityAndInitialize();
    }

    /// <summary>
    /// Only a Value change triggers a rebuild, because the selected encoder type, and so every map
    /// lookup, depends on it.
    /// </summary>
    private void OnEncoderTypeParameterValueChanged(object sender, PropertyChangedEventArgs e)
    {
        if (Equals(e.PropertyName, nameof(IParameter.Value)))
        {
            BuildAllEncoderParameterModels();
        }
    }

    /// <summary>
    /// Only these two flags trigger a full rebuild; other property changes on the feedback service
    /// are ignored here.
    /// </summary>
    private void FeedbackCoreServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (Equals(e.PropertyName, nameof(IFeedbackCoreService.IsDualEncoder))
            || Equals(e.PropertyName, nameof(IFeedbackCoreService.IsBasicClosedLoopSetup)))
        {
            BuildAllEncoderParameterModels();
        }
    }
}
