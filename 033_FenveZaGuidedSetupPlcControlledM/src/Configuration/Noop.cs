/*
 * Declares the contracts and enums for a guided setup of PLC-controlled motion: axis configuration
 * state, a motor setup coordinator, parameter-setting maps, factories, repositories, services,
 * settings and view models. The code has no method bodies, so it fixes only member shapes and how
 * the types plug into each other. Repository methods return the same map types that the helper's
 * SetParameterSettingMap overloads take, so their results can be passed straight through. Many
 * interfaces extend INotifyPropertyChanged so that implementers can raise change notifications for
 * bound properties. The Fields enums name parameter fields, grouped one enum per setup view
 * section.
 */
#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable SA1402 // file may only contain a single type
#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable SA1402 // file may only contain a single type
namespace FenveZa.GuidedSetup.PlcControlledMotion.Configuration
{
    using System.ComponentModel;
    using FenveZa.GuidedSetup.PlcControlledMotion.Enums;

    /// <summary>
    /// Holds three settable selections (PLC, control and machine type) next to seven get-only
    /// flags. Callers can assign only the selections, and an implementer supplies the flag values.
    /// </summary>
    public interface IAxisConfiguration : INotifyPropertyChanged
    {
        PlcType CurrentPlcType { get; set; }

        ControlType CurrentControlType { get; set; }

        MachineType CurrentMachineType { get; set; }

        /// <summary>
        /// The flags from here on are get-only, so a caller cannot assign one of them through this
        /// interface.
        /// </summary>
        bool IsPositionCapableControlType { get; }

        bool IsAmcRelatedControlType { get; }

        bool IsEgbControlType { get; }

        bool IsClosedLoopControlType { get; }

        bool IsRotaryMachineType { get; }

        bool IsLinearMachineType { get; }

        bool IsInductionMotorType { get; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Coordinators
{
    using System.ComponentModel;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor;
    using FenveZa.GuidedSetup.Shared.Coordinators;

    /// <summary>
    /// Exposes one setup view model for induction motors and one for servo motors, each typed by
    /// the generic interface with its concrete view model as the type argument.
    /// </summary>
    public interface IMotorSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IMotorSetupViewModel<MotorInductionViewModel> MotorInductionSetupViewModel { get; }

        IMotorSetupViewModel<MotorServoViewModel> MotorServoSetupViewModel { get; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting
{
    using FenveZa.GuidedSetup.PlcControlledMotion.Enums;
    using FenveZa.GuidedSetup.Shared.DataModel.ParameterSetting;

    /// <summary>
    /// Combines the relation, pointer, name and value contracts with a control type tag. The second
    /// SetParameterSettingMap overload of IParameterControlTypeHelper takes a sequence of these,
    /// along with one source lookup and separate drive and module destination lookups.
    /// </summary>
    public interface IParameterSettingControlTypeFixedSourceMap : IParameterSettingRelation, IParameterSettingPointer, IParameterSettingName, IParameterSettingValue
    {
        ControlType ControlType { get; set; }

        bool IsPointedAtDriveParameter { get; set; }
    }

    /// <summary>
    /// Re-listing the four base interfaces has no effect in C#, since they are already inherited
    /// through the fixed source map. The first SetParameterSettingMap overload takes these maps
    /// with separate drive and module lookups.
    /// </summary>
    public interface IParameterSettingControlTypeFullMap : IParameterSettingControlTypeFixedSourceMap, IParameterSettingRelation, IParameterSettingPointer, IParameterSettingName, IParameterSettingValue
    {
        bool IsDriveParameter { get; set; }
    }

    /// <summary>
    /// Carries only a name, a value and a control type, with no relation or pointer members. It
    /// cannot stand in where a fixed source or full map is expected.
    /// </summary>
    public interface IParameterSettingControlTypeValueMap : IParameterSettingValue, IParameterSettingName
    {
        ControlType ControlType { get; set; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Enums
{
    /// <summary>
    /// NoSelection is -1, so default(ControlType) is RpmShaftControl (0), not NoSelection. A field
    /// that is never assigned therefore reads as RpmShaftControl.
    /// </summary>
    public enum ControlType
    {
        NoSelection = -1,
        RpmShaftControl = 0,
        FrequencyShaftControl = 1,
        SpeedShaftControl = 2,
        PositionShaftControl = 3,
        ElectronicGearBox = 4,
        FrequencyPmShaftControl = 5,
    }

    /// <summary>
    /// The named values start at 5 and skip 11. Because of that, default(MachineType) is 0, which
    /// matches no member and does not equal NoSelection, and Enum.IsDefined returns false for 0 or
    /// 11.
    /// </summary>
    public enum MachineType
    {
        NoSelection = -1,
        StandardGearboxRatio = 5,
        BeltAndPulley = 6,
        BallScrewLinearSlide = 7,
        RackAndPinion = 8,
        Conveyor = 9,
        WormDrive = 10,
        NoMachine = 12,
    }

    /// <summary>
    /// Unlike ControlType and MachineType, the "nothing chosen" member here is 0, so
    /// default(PlcType) equals None.
    /// </summary>
    public enum PlcType
    {
        None = 0,
        Rockwell = 1,
        Siemens = 2,
        CodesysEip = 3,
        CodesysEcat = 4,
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories
{
    using FenveZa.GuidedSetup.PlcControlledMotion.Models.OptionModule;
    using FenveZa.GuidedSetup.PlcControlledMotion.Settings;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Motor;
    using FenveZa.GuidedSetup.Shared.Factories;

    /// <summary>
    /// Builds a gearbox data view model from a unit setting and an output name. Only types that
    /// implement IGearboxDataUnitSetting can be passed in.
    /// </summary>
    public interface IGearboxDataControlViewModelFactory
    {
        GearboxDataControlViewModel Create(IGearboxDataUnitSetting gearboxDataUnitSetting, string outputName);
    }

    /// <summary>
    /// Returns the concrete induction and servo view model types. IMotorSetupCoordinator exposes
    /// its view models through the generic IMotorSetupViewModel interface instead.
    /// </summary>
    public interface IMotorSetupViewModelAutoFactory
    {
        MotorInductionSetupViewModel CreateInductionSetupViewModel();

        MotorServoSetupViewModel CreateServoSetupViewModel();
    }

    /// <summary>
    /// Extends the shared option module selector factory, so it can be used wherever the base
    /// factory is expected, and adds a creator for the primary-selection model.
    /// </summary>
    public interface IOptionModuleSelectorModelAutoFactory2 : IOptionModuleSelectorModelAutoFactory
    {
        OptionModuleWithPrimarySelectionSelectorModel CreateWithPrimarySelector();
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories.Controls
{
    using System;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder;
    using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
    using FenveZa.Parameters;

    /// <summary>
    /// Builds the auto-configuration control from an encoder model. The return type is an
    /// interface, so callers are not bound to a concrete control view model.
    /// </summary>
    public interface IAutoConfigurationControlViewModelFactory
    {
        IEncoderAutoConfigurationControlViewModel Build(IEncoderModel encoderModel);
    }

    /// <summary>
    /// Receives a lookup function from parameter name to IParameter rather than the parameters
    /// themselves. The caller therefore decides which device or module the names are resolved
    /// against.
    /// </summary>
    public interface IHomingFreezeConfigurationControlViewModelFactory
    {
        IHomingFreezeConfigurationControlViewModel Build(Func<string, IParameter> findParameterByNameFunc);
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories.Encoder
{
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder;
    using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

    /// <summary>
    /// Takes an IEncoderWithAmcModel rather than the plainer IEncoderModel that the content service
    /// methods mostly use.
    /// </summary>
    public interface IEncoderViewModelFactory
    {
        IEncoderViewModel Build(IEncoderWithAmcModel model);
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Fields
{
    /// <summary>
    /// Members have no explicit values, so they get 0, 1, 2, 3 in declaration order. Reordering
    /// them changes any value that has been cast to int or stored.
    /// </summary>
    public enum ApplySetupField
    {
        ControlWordEnable,
        AmcSelect,
        AmcEnable,
        Time,
    }

    public enum EgbSetupViewAmcMasterInvert
    {
        AmcMasterInvert,
    }

    public enum EgbSetupViewAmcMasterRatioSelectionField
    {
        AmcMasterUserUnitsRatioNumerator,
        AmcMasterUserUnitsRatioDenominator,
    }

    public enum EgbSetupViewLockingPositionBandField
    {
        AmcEgbLockingPositionBand,
    }

    public enum EgbSetupViewLockingSpeedBandField
    {
        AmcEgbLockingSpeedBand,
    }

    public enum FrequencySetupViewAdditionalOpenLoopControlField
    {
        ControlMode,
        OpenLoopControlMode,
        LowFreqVoltageBoost,
    }

    /// <summary>
    /// RpmSetupViewSpeedDetectionField has the same four member names, but the two enums are
    /// separate types. A value of one converts to the other only by an explicit cast through its
    /// number.
    /// </summary>
    public enum FrequencySetupViewSpeedDetectionField
    {
        ZeroSpeedThreshold,
        AtSpeedLowerLimit,
        AtSpeedUpperLimit,
        OverSpeedThreshold,
    }

    public enum FrequencySetupViewSpinStartBoostField
    {
        SpinStartBoost,
    }

    public enum HardLimitSetupLimitField
    {
        ForwardLimitSwitch,
        ReverseLimitSwitch,
    }

    public enum HomingSetupSensorIoField
    {
        AmcHomeSwitchState,
        AmcPositiveLimitState,
        AmcNegativeLimitState,
    }

    public enum HomingSetupViewFreezeField
    {
        AmcHomeOnFreeze,
    }

    public enum HomingSetupViewHardStopField
    {
        AmcHardStopTorqueThreshold,
        AmcHardStopDelayTime,
    }

    public enum HomingSetupViewHomeLimitField
    {
        AmcPositiveLimitSelector,
        AmcNegativeLimitSelector,
    }

    public enum HomingSetupViewHomingMode
    {
        AmcHomeMode,
    }

    public enum HomingSetupViewMovementField
    {
        AmcMaximumAllowedMove,
        AmcHomeCompleteWindow,
    }

    public enum MechanicalBrakeControlSetupField
    {
        BcRelease,
    }

    public enum MechanicalBrakeControlSetupIoField
    {
        /// <summary>
        /// Bit 50 is listed in this I/O enum, while bit 49 is in
        /// MechanicalBrakeControlSetupViewForcingField. Each enum covers only the fields of its own
        /// view section.
        /// </summary>
        AppsMenu1ReadWriteBit50,
        BcExternalBrakeReleasedIndicator,
    }

    public enum MechanicalBrakeControlSetupViewDefaultField
    {
        BcEnablePosCtlDuringBrakeRelease,
        BcMode,
        StdMotionMode,
    }

    public enum MechanicalBrakeControlSetupViewDynamicField
    {
        BrakingResistorResistance,
        BrakingResistorPower,
        BrakingResistorThermalTc,
    }

    public enum MechanicalBrakeControlSetupViewForcingField
    {
        AppsMenu1ReadWriteBit49,
    }

    public enum MechanicalBrakeControlSetupViewImageParametersField
    {
        BcUpperCurrentThreshold,
        BcLowerCurrentThreshold,
        BcBrakeReleaseFrequency,
        BcBrakeReleaseSpeed,
        BcBrakeApplyFrequency,
        BcBrakeApplySpeed,
        BcBrakeDelay,
        BcPostBrakeReleaseDelay,
        BcBrakeApplyDelay,
    }

    public enum MechanicalBrakeControlSetupViewSettingsField
    {
        BcInitialDirection,
        BcBrakeApplyThroughZeroThreshold,
    }

    public enum MechanicalBrakeControlSetupViewStopAndRampField
    {
        StopMode,
        RampModeSelect,
    }

    public enum MechanicalBrakeControlSetupViewSwitchField
    {
        BcEnable,
    }

    public enum PlcCommunicationsProtocolModeField
    {
        ProtocolModeSelect,
    }

    public enum RpmSetupViewCatchMotorField
    {
        CatchASpinningMotor,
    }

    public enum RpmSetupViewSpeedDetectionField
    {
        ZeroSpeedThreshold,
        AtSpeedLowerLimit,
        AtSpeedUpperLimit,
        OverSpeedThreshold,
    }

    public enum RtmoeGatewayModeField
    {
        GatewayMode,
    }

    public enum RtmoeIpAddressField
    {
        IpAddress,
    }

    /// <summary>
    /// Two members, 0 and 1. The message period enum below pairs with them in the same order.
    /// </summary>
    public enum RtmoeLinkNumberField
    {
        EasyModeTx1LinkNum,
        DartTx1LinkNum,
    }

    public enum RtmoeMessagePeriodField
    {
        EasyModeTx1MsgPeriodMs,
        DartTx1MsgRateMs,
    }

    public enum RtmoeProducerConsumerField
    {
        VlanEnable,
        PtpDelayMeasurment,
        PreferredSyncMaster,
    }

    /// <summary>
    /// Names parameters by identifier, unlike the other enums here, which are grouped by view
    /// field.
    /// </summary>
    public enum RtmoeSourceParameterName
    {
        P1NormPosition,
        P2NormPosition,
        NormPosition,
    }

    public enum UnitConfigField
    {
        AmcSlaveUserUnitsRatioNumerator,
        AmcSlaveUserUnitsRatioDenominator,
        AmcOutputUserUnitsRatioNumerator,
        AmcOutputUserUnitsRatioDenominator,
    }

    public enum UnitConfigPositionFeedbackResolution
    {
        P1NormalisationTurns,
    }

    public enum UnitConfigRotaryRolloverField
    {
        AmcRollOverLimit,
    }

    public enum UnitConfigSpeedClampField
    {
        AmcOutputSpeedClamp,
    }

    public enum UnitConfigSpeedFeedbackDeviceLocation
    {
        MotorControlFbck,
    }

    public enum UnitConfigSpeedFieldSpeedLimit
    {
        MaxReferenceClamp,
        AmcPositionControlSpeedClamp,
    }

    public enum UnitPrecisionField
    {
        AppsMenu1PowerDownSaveInt1,
        AppsMenu1PowerDownSaveLong51,
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Fields.Encoder
{
    /// <summary>
    /// Implicit numbering applies here too. F1 and F2 declare matching trigger, mode and position
    /// members in the same order, so each corresponds member for member, by numeric value, with the
    /// other.
    /// </summary>
    public enum EncoderAdvancedAmcCommonFreeze
    {
        CommonFreezeSrc1,
        CommonFreezeSrc2,
    }

    public enum EncoderAdvancedAmcCommonFreezeMode
    {
        CommonFreezeMode,
    }

    public enum EncoderAdvancedAmcFreezeF1
    {
        F1FreezeTriggerSrc,
        F1FreezeMode,
        F1FreezePositionSrc,
    }

    public enum EncoderAdvancedAmcFreezeF2
    {
        F2FreezeTriggerSrc,
        F2FreezeMode,
        F2FreezePositionSrc,
    }

    public enum EncoderAdvancedAmcFreezeSlave
    {
        AmcSlaveFreezeSelect,
    }

    public enum EncoderAdvancedAmcSetupAdditionalField
    {
        P1AbsoluteTurnsRecoveryEnable,
    }

    public enum EncoderAdvancedAmcSetupField
    {
        AmcAbsoluteModeEnable,
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Helpers
{
    using System;
    using System.Collections.Generic;
    using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting;
    using FenveZa.Parameters;

    /// <summary>
    /// The two SetParameterSettingMap overloads differ in map type and lookup count. The full map
    /// overload takes a drive and a module lookup, while the fixed source overload takes an extra
    /// source lookup ahead of the two destination lookups. ToDefault works on a single parameter.
    /// </summary>
    public interface IParameterControlTypeHelper
    {
        void SetParameterSettingMap(IEnumerable<IParameterSettingControlTypeFullMap> parameterSettingMap, Func<string, IParameter> findParameterDrive, Func<string, IParameter> findParameterModule);

        void SetParameterSettingMap(IEnumerable<IParameterSettingControlTypeFixedSourceMap> parameterSettingMap, Func<string, IParameter> findSourceParameter, Func<string, IParameter> findDestinationParameterDrive, Func<string, IParameter> findDestinationParameterModule);

        void ToDefault(IParameter parameter);
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Repositories
{
    using System.Collections.Generic;
    using FenveZa.Common.Devices;
    using FenveZa.GuidedSetup.PlcControlledMotion.DataModel;
    using FenveZa.GuidedSetup.PlcControlledMotion.DataModel.ParameterSetting;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Repositories;

    /// <summary>
    /// Returns legend rows for the brake control table, chosen by the DriveModes value passed in.
    /// </summary>
    public interface IBrakeControlDataRepository
    {
        IEnumerable<LegendDataModel> GetLegendBrakeControlTable(DriveModes driveModes);
    }

    /// <summary>
    /// GetEthernetRoutingParameterMap returns fixed source maps, which is the input type of the
    /// helper's second SetParameterSettingMap overload. It reads from the named resource file,
    /// while GetResourceString looks up a single string by key.
    /// </summary>
    public interface IControlTypeMapDataRepository
    {
        IEnumerable<ControlTypeCyclicParameterMap> GetCyclicParameterMap();

        IEnumerable<DriveModeControlTypeMap> GetDriveModeControlTypeMap();

        IEnumerable<ControlTypeMachineTypeMap> GetControlTypeMachineTypeMap();

        IEnumerable<IParameterSettingControlTypeFixedSourceMap> GetEthernetRoutingParameterMap(string resourceFile);

        string GetResourceString(string key);
    }

    /// <summary>
    /// PlcCommunicationDeviceParameterSettingMap returns full maps, which is the input type of the
    /// helper's first overload. The value map method returns the lighter name, value and control
    /// type maps.
    /// </summary>
    public interface IParameterMapDataRepository
    {
        IEnumerable<IParameterSettingControlTypeFullMap> PlcCommunicationDeviceParameterSettingMap();

        IEnumerable<IParameterSettingControlTypeValueMap> GetControlTypeParameterValueMap();

        IEnumerable<DriveModeMotorTypeMap> GetDriveModeMotorTypeMap();
    }

    /// <summary>
    /// Extends the shared unit repository with a machine type to unit type map.
    /// </summary>
    public interface IUnitDataRepositoryPlcCm : IUnitDataRepository
    {
        IEnumerable<MachineTypeUnitTypeMap> GetMachineTypeUnitTypeMap();
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Media.Imaging;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Settings;
    using FenveZa.Parameters;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    /// <summary>
    /// Pairs each item collection with a settable selected item, and raises change notifications
    /// through INotifyPropertyChanged. IsProducerAxis and IsConsumerAxis are separate settable
    /// flags, and nothing in the interface ties one to the other.
    /// </summary>
    public interface IRtmoeService : INotifyPropertyChanged
    {
        ObservableCollection<SlotItemDataModel> CommunicationInterfaceItems { get; }

        SlotItemDataModel CommunicationInterfaceSelectedItem { get; set; }

        ObservableCollection<IParameterModel> MasterPositionReferenceProducerItems { get; }

        IParameterModel MasterPositionReferenceProducerSelectedItem { get; set; }

        IParameterModel GatewayModeParameter { get; }

        BitmapImage GatewayModeImage { get; }

        bool IsProducerAxis { get; set; }

        bool IsConsumerAxis { get; set; }

        /// <summary>
        /// Nullable, so besides every LinkNumberConfigurationType member it can also hold no value.
        /// </summary>
        LinkNumberConfigurationType? LinkNumberConfiguration { get; set; }

        IParameterModel LinkNumberParameter { get; }

        string LinkNumberAutomaticConfigurationText { get; }
    }

    /// <summary>
    /// Every Value member is get-only. Two are decimal (ValueDistancePerRevolution and
    /// ValueActualCpor) and the rest are double, so any arithmetic that mixes them needs an
    /// explicit conversion, because C# has no implicit conversion between decimal and double.
    /// </summary>
    public interface IUnitsService : INotifyPropertyChanged
    {
        double ValueCalculatedNumerator { get; }

        double ValueCalculatedDenominator { get; }

        double ValueDecimalFeedbackRatio { get; }

        double ValueMarginOfError { get; }

        decimal ValueDistancePerRevolution { get; }

        decimal ValueActualCpor { get; }

        double ValueOutputNumerator { get; }

        double ValueOutputDenominator { get; }

        double ValueDecimalOutputRatio { get; }

        double ValueOutputRatioMarginOfError { get; }

        double ValueMaximumAxisSpeed { get; }

        double ValueMaxOperateAxisSpeed { get; }

        ISystemUnitSetting SystemUnitSetting { get; }

        IMachineTypeUnitSetting MachineTypeUnitSetting { get; }

        IParameter SpeedFeedbackNormalizationTurnsParameter { get; }

        IEnumerable<NullableKeyValuePair<long, string>> SpeedFeedbackNormalizationTurns { get; }

        IParameterContentViewModel ParametersUnitConfig { get; }

        IParameterContentViewModel ParametersUnitConfigLimits { get; }

        IParameterModel RotaryRolloverParameter { get; }

        /// <summary>
        /// Apart from inherited members, this is the only settable member of the service.
        /// </summary>
        bool RotaryRolloverRequired { get; set; }

        /// <summary>
        /// The axis minimum and maximum are ints, while the speed values above are double.
        /// </summary>
        int UnitsConfigAxisMinimum { get; }

        int UnitsConfigAxisMaximum { get; }

        IParameterContentViewModel PositionFeedbackResolutionParameters { get; }

        IParameterContentViewModel PositionFeedbackResolutionInformationParameters { get; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService
{
    using System.ComponentModel;
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;

    /// <summary>
    /// Adds three content models for the encoder page on top of the shared content service
    /// contract.
    /// </summary>
    public interface IEncoderPageContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel SensorlessSettingsContent { get; }

        IParameterContentModel FeedbackModeContent { get; }

        IParameterContentModel MotorControlFeedbackContent { get; }
    }

    /// <summary>
    /// Each method builds content for one encoder section. AmcSetupContent alone requires the model
    /// with AMC support, while the others accept any IEncoderModel.
    /// </summary>
    public interface IEncoderViewModelContentService
    {
        IParameterContentModel EncoderTypeContent(IEncoderModel model);

        IParameterContentModel LinearFeedbackContent(IEncoderModel model);

        IParameterContentModel SetupContent(IEncoderModel model);

        IParameterContentModel ThermistorContent(IEncoderModel model);

        IParameterContentModel AnalogueThermistorContent(IEncoderModel model);

        IParameterContentModel AmcSetupContent(IEncoderWithAmcModel model);

        IParameterContentModel AdvancedSetupContent(IEncoderModel model);
    }

    /// <summary>
    /// Adds gateway mode and link number content, matching the gateway and link number parameters
    /// exposed by IRtmoeService.
    /// </summary>
    public interface IRtmoeContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel GatewayModeContent { get; }

        IParameterContentModel LinkNumberContent { get; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    using System;
    using System.Collections.Generic;
    using FenveZa.Devices;
    using FenveZa.GuidedSetup.Shared.Events;
    using FenveZa.GuidedSetup.Shared.Models.OptionModule;
    using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;

    /// <summary>
    /// Extends the shared option module service with selector models that support a primary
    /// selection.
    /// </summary>
    public interface IOptionModuleWithPrimarySelectionService : IOptionModuleService
    {
        IEnumerable<IOptionModuleWithPrimarySelectionSelectorModel> OptionModuleWithPrimarySelectorModels { get; }
    }

    /// <summary>
    /// Subscribers hear about changes of primary module through SelectedPrimaryOptionModuleChanged.
    /// AddModuleAndSelectAsPrimaryOptionModule takes no arguments, so the implementer decides which
    /// module it adds.
    /// </summary>
    public interface IPrimaryOptionModuleSelectorService
    {
        event EventHandler<SelectedPrimaryOptionModuleChangedEventArgs> SelectedPrimaryOptionModuleChanged;

        IOptionModuleSelectorModel SelectedPrimaryOptionModule { get; }

        void AddModuleAndSelectAsPrimaryOptionModule();
    }

    /// <summary>
    /// Answers whether the device with the given slot classifier can be a primary module.
    /// </summary>
    public interface IPrimaryOptionModuleValidityService
    {
        bool IsValidAsPrimaryModule(IClassifier slotDeviceClassifier);
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.SlotEncoderService
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using FenveZa.GuidedSetup.Shared.Events;
    using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

    /// <summary>
    /// Exposes one named slot and port model next to the whole sequence.
    /// EncoderConfigurationChanged carries event args tied to a changed encoder model parameter.
    /// </summary>
    public interface ISlotEncoderWithAmcService : INotifyPropertyChanged
    {
        event EventHandler<EncoderModelParameterChangedEventArgs> EncoderConfigurationChanged;

        IEncoderWithAmcModel EncoderModelSlot0Port1 { get; }

        IEnumerable<IEncoderWithAmcModel> EncoderModels { get; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Settings
{
    using System.Collections.Generic;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Enums;

    /// <summary>
    /// Ratios are double, and the ratio type is picked from RatioTypeList through
    /// RatioTypeSelected.
    /// </summary>
    public interface IGearboxDataUnitSetting
    {
        double RatioInput { get; set; }

        double RatioOutput { get; set; }

        EnumComboItemDataModel<RatioType> RatioTypeSelected { get; set; }

        IEnumerable<EnumComboItemDataModel<RatioType>> RatioTypeList { get; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes
{
    using FenveZa.GuidedSetup.Shared.Settings;

    /// <summary>
    /// Also an IGearboxDataUnitSetting, so it can be passed to
    /// IGearboxDataControlViewModelFactory.Create.
    /// </summary>
    public interface IBallScrewLinearSlideMachineTypeUnitSetting : IGearboxDataUnitSetting, IMachineTypeUnitSetting
    {
        double TurnPitch { get; set; }
    }

    /// <summary>
    /// Declares its own RatioInput and RatioOutput without extending IGearboxDataUnitSetting. It
    /// therefore cannot be passed where a gearbox setting is required, and it has no ratio type
    /// selection.
    /// </summary>
    public interface IBeltAndPulleyMachineTypeUnitSetting : IMachineTypeUnitSetting
    {
        double RatioInput { get; set; }

        double RatioOutput { get; set; }
    }

    /// <summary>
    /// Circumference is decimal, while the inherited ratios are double, so combining them needs an
    /// explicit conversion.
    /// </summary>
    public interface IConveyorMachineTypeUnitSetting : IGearboxDataUnitSetting, IMachineTypeUnitSetting
    {
        decimal Circumference { get; set; }
    }

    public interface IRackAndPinionMachineTypeUnitSetting : IGearboxDataUnitSetting, IMachineTypeUnitSetting
    {
        double TurnPitch { get; set; }
    }

    /// <summary>
    /// Has the same shape as the belt and pulley setting: own ratio members and no gearbox setting
    /// base.
    /// </summary>
    public interface IWormDriveMachineTypeUnitSetting : IMachineTypeUnitSetting
    {
        double RatioInput { get; set; }

        double RatioOutput { get; set; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels
{
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    /// <summary>
    /// Has five parameter groups but only three visibility flags. The select parameters and the
    /// common freeze mode parameters have no flag of their own.
    /// </summary>
    public interface IHomingFreezeConfigurationControlViewModel
    {
        IParameterContentViewModel AmcSlaveFreezeSelectParameters { get; }

        IParameterContentViewModel AmcSlaveFreezeSelectConfigF1Parameters { get; }

        IParameterContentViewModel AmcSlaveFreezeSelectConfigF2Parameters { get; }

        IParameterContentViewModel AmcSlaveFreezeSelectConfigSourceParameters { get; }

        IParameterContentViewModel AmcSlaveFreezeCommonFreezeModeParameters { get; }

        bool AmcSlaveFreezeSelectConfigF1ParametersVisible { get; }

        bool AmcSlaveFreezeSelectConfigF2ParametersVisible { get; }

        bool AmcSlaveFreezeSelectConfigSourceParametersVisible { get; }
    }
}

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.Encoder
{
    using System.Windows.Input;
    using System.Windows.Media;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    /// <summary>
    /// Exposes a command and WPF-typed values, namely an ICommand for the button and a Brush for
    /// the rotary turns bits color. A view can bind to these directly. EncoderBitsParametersEnabled
    /// is one flag shared by the two bit parameters.
    /// </summary>
    public interface IEncoderAutoConfigurationControlViewModel
    {
        ICommand ButtonCommand { get; }

        bool AutoConfigurationVisible { get; }

        IParameterContentViewModel AutoConfigurationParametersViewModel { get; }

        IParameterContentViewModel EncoderParametersViewModel { get; }

        IParameterContentViewModel RemainingEncoderParametersViewModel { get; }

        IParameterModel RotaryTurnsBitsParameter { get; }

        IParameterModel CommsBitsParameter { get; }

        bool EncoderBitsParametersEnabled { get; }

        Brush RotaryTurnsBitsColor { get; }

        string EncoderAutoConfigurationDescription { get; }
    }
}
