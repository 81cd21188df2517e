/*
 * Machine-type unit settings turn stored drive data into two numbers: user units per motor
 * revolution and a gear ratio. Each comes from a Try method that returns false only for the
 * no-selection classes or for an unknown ratio type. Each concrete class first sets the device
 * setting names its values live under and only then calls the base Restore methods with its
 * starting values. Linear types (ball screw, rack and pinion, conveyor) get the length unit list
 * with millimetre. Rotary types (gearbox, belt and pulley, worm drive) get the angle list with
 * degree.
 */
#pragma warning disable SA1402 // file may only contain a single type
namespace FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes
{
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.Shared.Constants;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Repositories;
    using FenveZa.GuidedSetup.Shared.Settings;
    using FenveZa.GuidedSetup.Shared.Units;

    /// <summary>
    /// Adds no members; it joins gearbox data with the machine-type contract, so the standard
    /// gearbox setting can be passed where an IGearboxDataUnitSetting is expected, such as the
    /// gearbox ratio entry.
    /// </summary>
    public interface IStandardGearboxRatioMachineTypeUnitSetting : IGearboxDataUnitSetting, IMachineTypeUnitSetting
    {
    }

    /// <summary>
    /// Adds no members; it only tells the no-machine setting apart by type from other machine-type
    /// settings.
    /// </summary>
    public interface INoMachineTypeUnitSetting : IMachineTypeUnitSetting
    {
    }

    /// <summary>
    /// Adds no members; NoSelectionTypeUnitSetting implements it, and NoMachineTypeUnitSetting
    /// inherits it as well.
    /// </summary>
    public interface INoSelectionTypeUnitSetting : IMachineTypeUnitSetting
    {
    }

    /// <summary>
    /// Unit setting of a machine whose user units follow a stored distance per motor revolution
    /// (turn pitch or circumference); the ratio follows the selected ratio type.
    /// </summary>
    public abstract class RatioTypeMachineTypeUnitSetting : MachineTypeUnitSettingBase
    {
        /// <summary>
        /// Sets no setting names itself; derived constructors assign the names and then call the
        /// Restore methods.
        /// </summary>
        protected RatioTypeMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository)
            : base(settingsProvider, dataRepository)
        {
        }

        /// <summary>
        /// The result depends on the selected ratio type. With Speed, input 3 and output 1 give 3.
        /// With Tooth, input 20 and output 40 give 40 / 20 = 2.
        /// </summary>
        public bool TryGetRatio(out double result)
        {
            // Speed and revolution ratios are input over output, tooth ratios output over input.
            switch (RatioTypeSelected.Item)
            {
                case RatioType.Speed:
                case RatioType.Revolution:
                    result = RatioInput / RatioOutput;
                    return true;
                case RatioType.Tooth:
                    result = RatioOutput / RatioInput;
                    return true;
                // Any ratio type not listed above gives NaN and false, so callers must check the
                // return value before using the result.
                default:
                    result = double.NaN;
                    return false;
            }
        }
    }

    /// <summary>
    /// Unit setting of a machine that moves a stored turn pitch, in the selected unit, per motor revolution; the
    /// machine type gives the names its values are stored under.
    /// </summary>
    public abstract class TurnPitchMachineTypeUnitSetting : RatioTypeMachineTypeUnitSetting
    {
        /// <summary>
        /// Converts the stored turn pitch from its selected unit into the unit the caller asks for.
        /// </summary>
        private readonly IUnitsHelper _unitsHelper;

        /// <summary>
        /// The five names come from the sealed subclasses, so one body serves every machine that
        /// moves a fixed pitch per revolution.
        /// </summary>
        protected TurnPitchMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper,
            string turnPitchName, string ratioInputName, string ratioOutputName, string ratioTypeName, string unitTypeName)
            : base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;
            TurnPitchSettingName = turnPitchName;
            RatioInputSettingName = ratioInputName;
            RatioOutputSettingName = ratioOutputName;
            RatioTypeSelectedSettingName = ratioTypeName;
            UnitTypeSelectedSettingName = unitTypeName;
            // The Restore calls must come after the names are assigned above; turn pitch, input
            // and output each get 1, so a new setting starts as a 1:1 ratio.
            RestoreTurnPitch(1);
            RestoreInput(1);
            RestoreOutput(1);
            RestoreRatioType();
            // The unit list is passed as a delegate. Arguments (false, true) select the same list
            // SystemUnitSetting uses for a linear machine, with millimetre as the fallback unit.
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(false, true), UnitType.Millimetre);
        }

        /// <summary>
        /// Always succeeds; the pitch is held in UnitTypeSelected, so asking for that same unit
        /// returns the stored pitch.
        /// </summary>
        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            result = _unitsHelper.Convert(TurnPitch, UnitTypeSelected.Item, toUnitType);
            return true;
        }
    }

    /// <summary>
    /// Differs from the rack-and-pinion setting only in the setting names passed to the base.
    /// </summary>
    public sealed class BallScrewLinearSlideMachineTypeUnitSetting : TurnPitchMachineTypeUnitSetting, IBallScrewLinearSlideMachineTypeUnitSetting
    {
        public BallScrewLinearSlideMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper)
            : base(settingsProvider, dataRepository, unitsHelper,
                DeviceSettingNames.BallScrewLinearSlideMachineTypeTurnPitch,
                DeviceSettingNames.BallScrewLinearSlideMachineTypeRatioInput,
                DeviceSettingNames.BallScrewLinearSlideMachineTypeRatioOutput,
                DeviceSettingNames.BallScrewLinearSlideMachineTypeRatioType,
                DeviceSettingNames.BallScrewLinearSlideMachineTypeSelectedMeasurementUnit)
        {
        }
    }

    /// <summary>
    /// Same pitch and ratio logic as the ball screw setting, stored under rack-and-pinion names.
    /// </summary>
    public sealed class RackAndPinionMachineTypeUnitSetting : TurnPitchMachineTypeUnitSetting, IRackAndPinionMachineTypeUnitSetting
    {
        public RackAndPinionMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper)
            : base(settingsProvider, dataRepository, unitsHelper,
                DeviceSettingNames.RackAndPinionMachineTypeTurnPitch,
                DeviceSettingNames.RackAndPinionMachineTypeRatioInput,
                DeviceSettingNames.RackAndPinionMachineTypeRatioOutput,
                DeviceSettingNames.RackAndPinionMachineTypeRatioType,
                DeviceSettingNames.RackAndPinionMachineTypeSelectedMeasurementUnit)
        {
        }
    }

    /// <summary>
    /// Stores a circumference where the pitch-based types store a turn pitch; the ratio still
    /// follows the selected ratio type.
    /// </summary>
    public sealed class ConveyorMachineTypeUnitSetting : RatioTypeMachineTypeUnitSetting, IConveyorMachineTypeUnitSetting
    {
        private readonly IUnitsHelper _unitsHelper;

        public ConveyorMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper)
            : base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;
            CircumferenceSettingName = DeviceSettingNames.ConveyorMachineTypeCircumference;
            RatioInputSettingName = DeviceSettingNames.ConveyorMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.ConveyorMachineTypeRatioOutput;
            RatioTypeSelectedSettingName = DeviceSettingNames.ConveyorMachineTypeRatioType;
            UnitTypeSelectedSettingName = DeviceSettingNames.ConveyorMachineTypeSelectedMeasurementUnit;
            RestoreInput(1);
            RestoreOutput(1);
            // Unlike the pitch types, the circumference is restored after the input and output;
            // each of the three gets 1.
            RestoreCircumference(1);
            RestoreRatioType();
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(false, true), UnitType.Millimetre);
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            // One motor revolution moves the belt by the circumference, held in the selected unit.
            result = _unitsHelper.Convert((double)Circumference, UnitTypeSelected.Item, toUnitType);
            return true;
        }
    }

    /// <summary>
    /// The output is rotary: units per revolution are one full turn, but the ratio still follows
    /// the selected ratio type, unlike RotaryMachineTypeUnitSetting.
    /// </summary>
    public sealed class StandardGearboxRatioMachineTypeUnitSetting : RatioTypeMachineTypeUnitSetting, IStandardGearboxRatioMachineTypeUnitSetting
    {
        private readonly IUnitsHelper _unitsHelper;

        public StandardGearboxRatioMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper)
            : base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;
            RatioInputSettingName = DeviceSettingNames.StandardGearboxMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.StandardGearboxMachineTypeRatioOutput;
            RatioTypeSelectedSettingName = DeviceSettingNames.StandardGearboxMachineTypeRatioType;
            UnitTypeSelectedSettingName = DeviceSettingNames.StandardGearboxMachineTypeSelectedMeasurementUnit;
            RestoreInput(1);
            RestoreOutput(1);
            RestoreRatioType();
            // Arguments (true, false) give the angle list, with degree as the fallback unit.
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(true, false), UnitType.Degree);
        }

        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            // Ignores the selected unit and converts exactly one revolution, so for degrees the
            // result is 360.
            result = _unitsHelper.Convert(1, UnitType.Revolution, toUnitType);
            return true;
        }
    }

    /// <summary>
    /// Belt-and-pulley and worm drive: rotary output, ratio always input over output.
    /// </summary>
    public abstract class RotaryMachineTypeUnitSetting : MachineTypeUnitSettingBase
    {
        /// <summary>
        /// Used only to express one revolution in the requested unit.
        /// </summary>
        private readonly IUnitsHelper _unitsHelper;

        /// <summary>
        /// Sets no ratio type name and restores none, so the ratio type plays no part for these
        /// machines.
        /// </summary>
        protected RotaryMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper)
            : base(settingsProvider, dataRepository)
        {
            _unitsHelper = unitsHelper;
        }

        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            result = _unitsHelper.Convert(1, UnitType.Revolution, toUnitType);
            return true;
        }

        /// <summary>
        /// Always input over output and always true. With the worm drive's starting 20 and 1 the
        /// ratio is 20.
        /// </summary>
        public bool TryGetRatio(out double result)
        {
            result = RatioInput / RatioOutput;
            return true;
        }
    }

    public sealed class BeltAndPulleyMachineTypeUnitSetting : RotaryMachineTypeUnitSetting, IBeltAndPulleyMachineTypeUnitSetting
    {
        public BeltAndPulleyMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper)
            : base(settingsProvider, dataRepository, unitsHelper)
        {
            // No ratio type name is set here, in line with the fixed input-over-output ratio.
            RatioInputSettingName = DeviceSettingNames.BeltAndPulleyMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.BeltAndPulleyMachineTypeRatioOutput;
            UnitTypeSelectedSettingName = DeviceSettingNames.BeltAndPulleyMachineTypeSelectedMeasurementUnit;
            RestoreInput(1);
            RestoreOutput(1);
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(true, false), UnitType.Degree);
        }
    }

    public sealed class WormDriveMachineTypeUnitSetting : RotaryMachineTypeUnitSetting, IWormDriveMachineTypeUnitSetting
    {
        public WormDriveMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository, IUnitsHelper unitsHelper)
            : base(settingsProvider, dataRepository, unitsHelper)
        {
            RatioInputSettingName = DeviceSettingNames.WormDriveMachineTypeRatioInput;
            RatioOutputSettingName = DeviceSettingNames.WormDriveMachineTypeRatioOutput;
            UnitTypeSelectedSettingName = DeviceSettingNames.WormDriveMachineTypeSelectedMeasurementUnit;
            // Starts at 20:1 where the other types start at 1:1.
            RestoreInput(20);
            RestoreOutput(1);
            RestoreUnitType(() => dataRepository.GetMeasurementUnits(true, false), UnitType.Degree);
        }
    }

    /// <summary>
    /// No machine (or none selected yet): neither units per revolution nor a ratio can be worked out.
    /// </summary>
    public class NoSelectionTypeUnitSetting : MachineTypeUnitSettingBase, INoSelectionTypeUnitSetting
    {
        /// <summary>
        /// Sets no setting names and restores nothing.
        /// </summary>
        public NoSelectionTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository)
            : base(settingsProvider, dataRepository)
        {
        }

        /// <summary>
        /// Always false with NaN, so callers cannot derive user units for this type.
        /// </summary>
        public bool TryGetUserUnitsPerRevolution(UnitType toUnitType, out double result)
        {
            result = double.NaN;
            return false;
        }

        /// <summary>
        /// Always false with NaN, like the units-per-revolution call above.
        /// </summary>
        public bool TryGetRatio(out double result)
        {
            result = double.NaN;
            return false;
        }
    }

    /// <summary>
    /// Adds only a unit setting name to the no-selection behaviour; both Try methods still return
    /// false.
    /// </summary>
    public sealed class NoMachineTypeUnitSetting : NoSelectionTypeUnitSetting, INoMachineTypeUnitSetting
    {
        public NoMachineTypeUnitSetting(ISettingsProvider settingsProvider, IUnitDataRepository dataRepository)
            : base(settingsProvider, dataRepository)
        {
            // The name is assigned but no RestoreUnitType call follows here.
            UnitTypeSelectedSettingName = DeviceSettingNames.NoMachineTypeSelectedMeasurementUnit;
        }
    }
}
