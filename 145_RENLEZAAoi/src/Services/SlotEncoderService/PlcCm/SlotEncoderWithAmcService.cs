/*
 * Builds eight AMC-capable encoder models, two ports each for the drive and three option slots.
 * For the drive's first port it adds an advanced AMC setup group while the axis uses an
 * AMC-related control type. The constructor creates the models, hands the same list to the base
 * class and then runs the base availability pass, which ends in the overridden parameter-building
 * step here. In the advanced group, the first parameter is recast as a Relative/Absolute bit, and
 * each change to its value is copied into the cached P1AbsoluteTurnsRecoveryEnable parameter.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Factories.Encoder.Model;
using RENLEZA.Aoi.Fields.Encoder;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.EncoderSlot;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.FeedbackService;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Services.SlotEncoderService;
using RENLEZA.Aoi.Configuration.PlcCm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RENLEZA.Aoi.Services.SlotEncoderService.PlcCm;

public class SlotEncoderWithAmcService : SlotEncoderServiceBase, ISlotEncoderWithAmcService
{
    private readonly IEncoderWithAmcModelFactory _encoderModelFactory;
    private readonly IParameterModelFactory _parameterModelFactory;
    private readonly ICachedParameterRepository _cachedParameterRepository;
    private readonly IAxisConfiguration _axisConfiguration;

    /// <summary>
    /// Cache for this class's EncoderModelSlot0Port1, separate from the base class cache; it stays
    /// null and the lookup repeats while no DriveP1 model exists.
    /// </summary>
    private IEncoderWithAmcModel _encoderModelSlot0Port1;

    public SlotEncoderWithAmcService(IEncoderWithAmcModelFactory encoderModelFactory,
        IOptionModuleService optionModuleService,
        IConnectDevice connectDevice,
        IDataRepository dataRepository,
        IEncoderSetupHelper encoderSetupHelper,
        IFeedbackCoreService feedbackCoreService,
        IParameterModelFactory parameterModelFactory,
        ICachedParameterRepository cachedParameterRepository,
        IAxisConfiguration axisConfiguration)
        : base(dataRepository, connectDevice, encoderSetupHelper, parameterModelFactory, feedbackCoreService, optionModuleService)
    {
        _encoderModelFactory = encoderModelFactory;
        _parameterModelFactory = parameterModelFactory;
        _cachedParameterRepository = cachedParameterRepository;
        _axisConfiguration = axisConfiguration;
        // The models must exist before the base pass below, because that pass looks up
        // EncoderModels by port and throws if a port from the availability map has no model.
        BuildEncoderModels();

        // EncoderModels here hides the base property, so the base class would otherwise see null;
        // assigning the same list lets base code enumerate these AMC models.
        base.EncoderModels = EncoderModels;

        // Runs last so that every field the overridden BuildAllEncoderParameterModels reads, such
        // as the axis configuration, is already assigned.
        SetAvailabilityAndInitialize();
    }

    /// <summary>
    /// Hides the base property to return the typed AMC model for the drive's first port.
    /// </summary>
    public new IEncoderWithAmcModel EncoderModelSlot0Port1 => _encoderModelSlot0Port1 ??=
        EncoderModels.FirstOrDefault(e => e.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1);

    public new IEnumerable<IEncoderWithAmcModel> EncoderModels { get; private set; }

    private void BuildEncoderModels()
    {
        var driveP1Model = _encoderModelFactory.Build(EncoderDrivePortOrder.DriveP1);
        var driveP2Model = _encoderModelFactory.Build(EncoderDrivePortOrder.DriveP2);
        var slot1P1Model = _encoderModelFactory.Build(EncoderDrivePortOrder.Slot1P1);
        var slot1P2Model = _encoderModelFactory.Build(EncoderDrivePortOrder.Slot1P2);
        var slot2P1Model = _encoderModelFactory.Build(EncoderDrivePortOrder.Slot2P1);
        var slot2P2Model = _encoderModelFactory.Build(EncoderDrivePortOrder.Slot2P2);
        var slot3P1 = _encoderModelFactory.Build(EncoderDrivePortOrder.Slot3P1);
        var slot3P2 = _encoderModelFactory.Build(EncoderDrivePortOrder.Slot3P2);

        // Order is drive first, then slots 1 to 3, with port 1 before port 2 in each; the base
        // loops visit the models in this order.
        EncoderModels = new List<IEncoderWithAmcModel>
        {
            driveP1Model, driveP2Model,
            slot1P1Model, slot1P2Model,
            slot2P1Model, slot2P2Model,
            slot3P1, slot3P2
        };
    }


    /// <summary>
    /// Only the DriveP1 model gets the advanced AMC group, and only while IsAmcRelatedControlType
    /// is true; otherwise its existing AdvancedAmcSetupModels value is left untouched. This runs on
    /// every rebuild, so the group and its change handler are created anew each time.
    /// </summary>
    protected override void BuildAllEncoderParameterModels()
    {
        foreach (var encoderModel in EncoderModels)
        {
            if (encoderModel.EncoderDrivePortOrder == EncoderDrivePortOrder.DriveP1)
            {
                if (_axisConfiguration.IsAmcRelatedControlType)
                {
                    encoderModel.AdvancedAmcSetupModels = CreateAdvancedAmcSetupModels();
                }
            }
        }
        // The base step then fills the shared setup groups and raises the property-change
        // notifications.
        base.BuildAllEncoderParameterModels();
    }

    private IEnumerable<IParameterModel> CreateAdvancedAmcSetupModels()
    {
        var parameterModels = _parameterModelFactory
            .Build<EncoderAdvancedAmcSetupField>()
            .ToList();

        // The first built parameter is treated as the multi-turn connection setting; if the
        // factory returns none, the whole group is null.
        var multiTurnAlreadyConnected = parameterModels.FirstOrDefault();
        if (multiTurnAlreadyConnected == null)
        {
            return null;
        }

        // Limits the choices to two values: 0 shown as Relative and 1 as Absolute.
        var overrideMultiTurnAlreadyConnected = new List<NullableKeyValuePair<long, string>>
        {
            new(0, Resources.Relative),
            new(1, Resources.Absolute)
        };

        multiTurnAlreadyConnected.OverrideMnemonicCaptionList(overrideMultiTurnAlreadyConnected);
        // The bit type matches the two-valued caption list above.
        multiTurnAlreadyConnected.OverrideType(ParameterType.Bit);
        multiTurnAlreadyConnected.PropertyChanged += UpdateParamP1AbsoluteTurnsRecoveryEnable_OnPropertyChanged;

        return parameterModels;
    }

    /// <summary>
    /// Keeps P1AbsoluteTurnsRecoveryEnable in step with the multi-turn setting: a new value of 1
    /// writes 1, and any other value, such as 0, writes 0. Changes to other properties are ignored,
    /// and the write is skipped when the cached repository has no such parameter.
    /// </summary>
    private void UpdateParamP1AbsoluteTurnsRecoveryEnable_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (sender is not IParameter parameter)
        {
            return;
        }

        if (e.PropertyName == nameof(IParameter.Value))
        {
            var paramP1AbsoluteTurnsRecoveryEnable = _cachedParameterRepository.Parameter(EncoderAdvancedAmcSetupAdditionalField.P1AbsoluteTurnsRecoveryEnable);

            if (parameter.Value.AsInt == 1)
            {
                paramP1AbsoluteTurnsRecoveryEnable?.SetValue(1M.AsPValue());
            }
            else
            {
                paramP1AbsoluteTurnsRecoveryEnable?.SetValue(0M.AsPValue());
            }
        }
    }
}
