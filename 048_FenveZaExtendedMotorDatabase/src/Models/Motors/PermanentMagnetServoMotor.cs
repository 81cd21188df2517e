/*
 * Exposes a permanent magnet servo motor's database entry as typed, nullable properties. Each
 * property is read from a named entry item and written through a modifier, and a change is raised
 * only when the modifier call returns true. When no stored current loop gain exists, it is
 * computed from the bound device, Ld and stator resistance, so the setters and SetDevice also
 * re-announce the dependent gains. Resistance and inductance go through PhaseToPhaseConverter
 * unless the motor is custom. Equality and ordering first apply the base Motor checks, then the
 * servo ratings.
 */
using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Calculators;
using FenveZa.ExtendedMotorDatabase.DataConverters;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Extensions;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
using FenveZa.Parameters;
using FenveZa.Mechanical.Motors;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    /// <summary>
    /// Motor class for permanent magnet servo motors
    /// </summary>
    public class PermanentMagnetServoMotor : Motor, IPermanentMagnetServoMotor
    {
        public override DatabaseEntryType Type => DatabaseEntryType.PMServoMotors;

        /// <inheritdoc />
        public override bool IsPermanentMagnet => true;

        /// <inheritdoc />
        public decimal? CurrentStall {
            get {
                // The getter looks the value up by item name, not by parameter name, because the
                // setter stores it under the name CurrentStall against the RatedCurrent parameter.
                return TryFindEntryItemByName<IParameterItem>("CurrentStall", out var item)
                           ? item.Value
                           : null;
            }

            set {
                if (EntryModifier.AddParameterItem(nameof(CurrentStall), "RatedCurrent", value))
                    OnPropertyChanged(nameof(CurrentStall));
            }
        }

        /// <inheritdoc />
        [ParameterMapping(new[] {
            "TorquePerAmpRfcs",
            "TorquePerAmpRfca"
        })]
        public decimal? Kt {
            get {
                // Only TorquePerAmpRfcs is read and written, although the mapping also lists
                // TorquePerAmpRfca.
                return TryFindParameterEntry("TorquePerAmpRfcs", out var item)
                           ? item.Value
                           : null;
            }
            set {
                if (EntryModifier.AddParameterItem(nameof(Kt), "TorquePerAmpRfcs", value))
                    OnPropertyChanged(nameof(Kt));
            }
        }

        /// <inheritdoc />
        [ParameterMapping("Ke")]
        public decimal? Ke {
            get {
                return TryFindParameterEntry("Ke", out var item) ? item.Value : null;
            }
            set {
                if (EntryModifier.AddParameterItem(nameof(Ke), "Ke", value))
                    OnPropertyChanged(nameof(Ke));
            }
        }

        /// <inheritdoc />
        [ParameterMapping("MotorThermalTimeConstant1")]
        public decimal? MotorThermalTimeConstant1 {
            get {
                return TryFindParameterEntry("MotorThermalTimeConstant1", out var item)
                           ? item.Value
                           : null;
            }
            set {
                if (EntryModifier.AddParameterItem(
                        nameof(MotorThermalTimeConstant1),
                        "MotorThermalTimeConstant1",
                        value))
                    OnPropertyChanged(nameof(MotorThermalTimeConstant1));
            }
        }

        /// <inheritdoc />
        public decimal? TorqueNominal {
            get {
                // This value is stored as a plain numeric info item rather than as a drive
                // parameter, so no ParameterMapping applies.
                return TryFindEntryItemByName("TorqueNominal", out IInfoNumericItem item)
                           ? item.Value
                           : null;
            }
            set {
                if (EntryModifier.AddNumericItem(nameof(TorqueNominal), value))
                    OnPropertyChanged(nameof(TorqueNominal));
            }
        }

        /// <inheritdoc />
        public IEnumerable<string> CompatibleTemperatureFeedbackTypes {
            get {
                TryFindEntryItemByName("CompatibleTempFeedbackTypes", out IStringCollectionItem result);
                // A missing item leaves result null, so an empty, named collection is returned and
                // callers never get null; that collection is not added to the entry.
                return result ?? new StringCollection { Name = "CompatibleTempFeedbackTypes" };
            }
        }

        /// <inheritdoc />
        public IEnumerable<string> CompatibleHoldingBrakeTypes {
            get {
                TryFindEntryItemByName("CompatibleHoldingBrakeTypes", out IStringCollectionItem result);
                return result ?? new StringCollection { Name = "CompatibleHoldingBrakeTypes" };
            }
        }

        /// <inheritdoc />
        public new bool IsPhaseToPhase {
            get {
                // A missing item reads as false. The stored text is matched against
                // PhaseToPhaseIdentifier ignoring case, so any other text also reads as false.
                // Because the property is declared with new, code holding a base Motor reference
                // reaches the base member instead.
                return TryFindEntryItemByName("R and L values", out IInfoStringItem item) &&
                       String.Equals(item.Value, PhaseToPhaseIdentifier, StringComparison.InvariantCultureIgnoreCase);
            }
            set {
                // The identifier text is written through Modifier rather than EntryModifier. On
                // success, resistance, Ld and both gains are re-announced, because
                // PhaseToPhaseConverter receives this motor and the gain fallbacks use resistance
                // and Ld.
                if (Modifier.AddStringItem("R and L values", String.Empty,
                                           (value ? PhaseToPhaseIdentifier : PerPhaseIdentifier))) {
                    OnPropertyChanged(nameof(IsPhaseToPhase));
                    OnPropertyChanged(nameof(StatorResistance));
                    OnPropertyChanged(nameof(Ld));
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        /// <inheritdoc />
        [ParameterMapping("CurrentControllerKp")]
        public decimal? CurrentLoopKpGain {
            get {
                // A stored CurrentControllerKp wins. Only when it is absent is Kp computed from
                // the bound Device and the converted Ld.
                if (!TryFindParameterEntry("CurrentControllerKp", out var parameterItem))
                    return CurrentGainsCalculator.CalculateCurrentLoopKpGain(Device, Ld);

                return parameterItem.Value;
            }
            set {
                // Ki is re-announced as well, because its computed fallback reads Kp.
                if (EntryModifier.AddParameterItem(nameof(CurrentLoopKpGain), "CurrentControllerKp", value)) {
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        /// <inheritdoc />
        [ParameterMapping("CurrentControllerKi")]
        public decimal? CurrentLoopKiGain {
            get {
                // The fallback goes through the Kp getter, so when both gains are missing, Ki is
                // computed from the computed Kp, Ld and StatorResistance.
                if (!TryFindParameterEntry("CurrentControllerKi", out var parameterItem))
                    return CurrentGainsCalculator.CalculateCurrentLoopKiGain(CurrentLoopKpGain, Ld, StatorResistance);

                return parameterItem.Value;
            }
            set {
                if (EntryModifier.AddParameterItem(nameof(CurrentLoopKiGain), "CurrentControllerKi", value))
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
            }
        }

        /// <inheritdoc />
        [ParameterMapping("StatorResistance")]
        public decimal? StatorResistance {
            get {
                if (TryFindParameterEntry("StatorResistance", out var item)) {
                    // Custom motors return the stored value unchanged; other entries pass it,
                    // together with this motor, to ConvertToPerPhase.
                    return IsCustom
                               ? item.Value
                               : PhaseToPhaseConverter.ConvertToPerPhase(this, item.Value);
                }

                return null;
            }
            set {
                if (EntryModifier.AddParameterItem(nameof(StatorResistance), "StatorResistance", value)) {
                    OnPropertyChanged(nameof(StatorResistance));
                    // Only Ki is re-announced, since its fallback reads StatorResistance and the
                    // Kp fallback does not.
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        /// <inheritdoc />
        [ParameterMapping(new[] { "Ld", "TransientInductance" })]
        public decimal? Ld {
            get {
                // Ld follows the same conversion rule as StatorResistance. It feeds both gain
                // fallbacks, which is why its setter notifies both gains.
                if (TryFindParameterEntry("Ld", out var item)) {
                    return IsCustom
                               ? item.Value
                               : PhaseToPhaseConverter.ConvertToPerPhase(this, item.Value);
                }

                return null;
            }
            set {
                if (EntryModifier.AddParameterItem(nameof(Ld), "Ld", value)) {
                    OnPropertyChanged(nameof(Ld));
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="PermanentMagnetServoMotor"/> class.
        /// </summary>
        /// <param name="builder"><inheritdoc /></param>
        internal PermanentMagnetServoMotor(IDatabaseEntryBuilder builder) : base(builder)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source)
        {
            // The list starts from the base parameters, then adds each current controller
            // parameter the source has. The Contains checks stop a parameter the base already
            // returned from appearing twice, and null lookups are skipped.
            var result = new List<IParameter>(base.GetEntryParameters(source));
            IParameter? parameter = source.Parameter("CurrentControllerKp");
            if (parameter is { } && !result.Contains(parameter))
                result.Add(parameter);
            parameter = source.Parameter("CurrentControllerKi");
            if (parameter is { } && !result.Contains(parameter))
                result.Add(parameter);
            return result;
        }

        /// <inheritdoc cref="Motor.SetDevice" />
        public override void SetDevice(IDevice device)
        {
            // Both gains are re-announced after binding because their computed fallbacks read
            // Device.
            base.SetDevice(device);
            OnPropertyChanged(nameof(CurrentLoopKpGain));
            OnPropertyChanged(nameof(CurrentLoopKiGain));
        }

        /// <inheritdoc />
        public override bool ParametersEqual(object other)
        {
            // Any object that is not a PM servo motor is unequal, even when the base fields match.
            if (other is not IPermanentMagnetServoMotor motor)
                return false;

            // Beyond the base checks, only these ratings are compared here; the two string
            // collections are compared with ScrambledEquals.
            return base.ParametersEqual(motor)
                && CurrentStall == motor.CurrentStall
                && Kt == motor.Kt
                && Ke == motor.Ke
                && MotorThermalTimeConstant1 == motor.MotorThermalTimeConstant1
                && TorqueNominal == motor.TorqueNominal
                && CompatibleTemperatureFeedbackTypes.ScrambledEquals(motor.CompatibleTemperatureFeedbackTypes)
                && CompatibleHoldingBrakeTypes.ScrambledEquals(motor.CompatibleHoldingBrakeTypes);
        }

        /// <inheritdoc />
        public override int CompareTo(IMotor? other)
        {
            // The base ordering decides first. On a tie, a motor that is not a PM servo motor
            // sorts after this one, and the custom subclasses apply their own rules only when this
            // returns 0.
            int result = base.CompareTo(other);
            if (result != 0)
                return result;
            if (other is not IPermanentMagnetServoMotor pmm)
                return -1;

            // Each rating breaks ties only when this motor has a value; if this motor's value is
            // null, the field is skipped. The other motor's nullable value goes to
            // decimal.CompareTo(object), which returns 1 for null, so this motor then sorts after
            // it. For example, CurrentStall 5 against 7 returns -1 and stops here.
            if (CurrentStall is { })
                if ((result = CurrentStall.Value.CompareTo(pmm.CurrentStall)) != 0)
                    return result;

            if (Kt is { })
                if ((result = Kt.Value.CompareTo(pmm.Kt)) != 0)
                    return result;

            if (Ke is { })
                if ((result = Ke.Value.CompareTo(pmm.Ke)) != 0)
                    return result;

            if (MotorThermalTimeConstant1 is { })
                if ((result = MotorThermalTimeConstant1.Value.CompareTo(pmm.MotorThermalTimeConstant1)) != 0)
                    return result;

            // At this point result is 0, so a null TorqueNominal on this motor leaves the two
            // motors equal.
            return TorqueNominal is { } ? TorqueNominal.Value.CompareTo(pmm.TorqueNominal) : result;
        }
    }
}
