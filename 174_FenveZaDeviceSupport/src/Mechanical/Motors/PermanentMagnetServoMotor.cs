/*
 * Defines a permanent magnet servo motor whose resistance, inductance and current-loop gains
 * depend on each other and on the attached device. For system entries, stator resistance and Ld
 * are read back through a per-phase converter, and the phase convention itself is kept in a string
 * item. When no gain is stored, Kp is computed from the device and Ld, and Ki from Kp, Ld and
 * stator resistance. Setters and SetDevice therefore raise change notifications for every value
 * that depends on what they changed, and GetEntryParameters adds both gain parameters to the base
 * list.
 */
using FenveZa.DeviceSupport.Mechanical.DataConverters;
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Devices;
using FenveZa.Extensions;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;
using System;
using System.Collections.Generic;

namespace FenveZa.DeviceSupport.Mechanical.Motors
{
    /// <summary>
    /// Represents a permanent magnet servo motor.
    /// </summary>
    public class PermanentMagnetServoMotor : Motor, IPermanentMagnetServoMotor, ICurrentGainsMotor, IPhasedMotor
    {
        public override MechanicalDeviceType Type => MechanicalDeviceType.PMServoMotors;
        /// <summary>
        /// Gets whether the motor is a permanent magnet motor.
        /// </summary>
        public override bool IsPermanentMagnet => true;

#region Parameters

        public decimal? CurrentStall
        {
            get
            {
                MechanicalDeviceInfoNumericItem item;
                if (!TryFindEntryItemByName("CurrentStall", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(CurrentStall), "CurrentStall", value))
                    OnPropertyChanged(nameof(CurrentStall));
            }
        }

        /// <summary>
        /// Gets or sets the torque per amp value of the motor rotor flux command current controller.
        /// </summary>
        [ParameterMapping("TorquePerAmpRfcs", "TorquePerAmpRfca")]
        public decimal? Kt
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // Only TorquePerAmpRfcs is read and written here, though the mapping attribute
                // lists a second name.
                if (!TryFindParameterEntry("TorquePerAmpRfcs", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(Kt), "TorquePerAmpRfcs", value))
                    OnPropertyChanged(nameof(Kt));
            }
        }

        /// <summary>
        /// Gets or sets the phase to phase back emf rms vs motor speed gain.
        /// </summary>
        [ParameterMapping("Ke")]
        public decimal? Ke
        {
            get
            {
                MechanicalDeviceParameterItem item;
                if (!TryFindParameterEntry("Ke", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(Ke), "Ke", value))
                    OnPropertyChanged(nameof(Ke));
            }
        }

        /// <summary>
        /// Gets or sets the motor thermal time constant used to ensure that the thermal time constant 1
        /// is accurate for the stator and rotor over a wide range of operating conditions.
        /// </summary>
        [ParameterMapping("MotorThermalTimeConstant1")]
        public decimal? MotorThermalTimeConstant1
        {
            get
            {
                MechanicalDeviceParameterItem item;
                if (!TryFindParameterEntry("MotorThermalTimeConstant1", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(MotorThermalTimeConstant1), "MotorThermalTimeConstant1", value))
                    OnPropertyChanged(nameof(MotorThermalTimeConstant1));
            }
        }

        public decimal? TorqueNominal
        {
            get
            {
                MechanicalDeviceInfoNumericItem item;
                if (!TryFindEntryItemByName("TorqueNominal", out item))
                    return null;

                return item.Value;
            }
            set
            {
                if (AddNumericItem(nameof(TorqueNominal), value))
                    OnPropertyChanged(nameof(TorqueNominal));
            }
        }

        public IEnumerable<string> CompatibleTemperatureFeedbackTypes
        {
            get
            {
                TryFindEntryItemByName<MechanicalDeviceStringCollectionItem>("CompatibleTempFeedbackTypes", out var item);
                // Never null: a missing item yields a new empty collection with the same name that
                // is not stored, so edits to it are lost.
                return item ?? new MechanicalDeviceStringCollectionItem
                {
                    Name = "CompatibleTempFeedbackTypes"
                };
            }
        }

        public IEnumerable<string> CompatibleHoldingBrakeTypes
        {
            get
            {
                TryFindEntryItemByName<MechanicalDeviceStringCollectionItem>("CompatibleHoldingBrakeTypes", out var item);
                // Uses the same fallback as the temperature feedback list.
                return item ?? new MechanicalDeviceStringCollectionItem
                {
                    Name = "CompatibleHoldingBrakeTypes"
                };
            }
        }

        public bool IsPhaseToPhase
        {
            get
            {
                // A missing item counts as per phase, and the stored text is matched without
                // regard to case.
                if (TryFindEntryItemByName("R and L values", out MechanicalDeviceInfoStringItem item))
                {
                    return string.Equals(item.Value, PhaseToPhaseIdentifier, StringComparison.InvariantCultureIgnoreCase);
                }
                return false;
            }
            set
            {
                // Resistance and Ld go through a converter that is handed this motor, and the
                // gains depend on them, so all four are notified along with the flag.
                if (AddStringItem("R and L values", string.Empty, value ? PhaseToPhaseIdentifier : PerPhaseIdentifier))
                {
                    OnPropertyChanged(nameof(IsPhaseToPhase));
                    OnPropertyChanged(nameof(StatorResistance));
                    OnPropertyChanged(nameof(Ld));
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        [ParameterMapping("CurrentControllerKp")]
        public decimal? CurrentLoopKpGain
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // With no stored gain, Kp is computed from the attached device and Ld, which is
                // why SetDevice and the Ld setter notify this property.
                if (!TryFindParameterEntry("CurrentControllerKp", out item))
                    return CurrentGainsCalculator.CalculateCurrentLoopKpGain(Device, Ld);

                return item.Value;
            }
            set
            {
                // A stored gain replaces the computed fallback from then on, and Ki's fallback
                // reads this value.
                if (AddParameterItem(nameof(CurrentLoopKpGain), "CurrentControllerKp", value))
                {
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    // Ki falls back to a value computed from Kp, so a new Kp changes it too.
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        [ParameterMapping("CurrentControllerKi")]
        public decimal? CurrentLoopKiGain
        {
            get
            {
                MechanicalDeviceParameterItem item;
                // The fallback reads the CurrentLoopKpGain property, so it uses a stored Kp when
                // present and the computed Kp otherwise.
                if (!TryFindParameterEntry("CurrentControllerKi", out item))
                    return CurrentGainsCalculator.CalculateCurrentLoopKiGain(CurrentLoopKpGain, Ld, StatorResistance);

                return item.Value;
            }
            set
            {
                if (AddParameterItem(nameof(CurrentLoopKiGain), "CurrentControllerKi", value))
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
            }
        }

        [ParameterMapping("StatorResistance")]
        public decimal? StatorResistance
        {
            get
            {
                if (TryFindParameterEntry("StatorResistance", out var item))
                {
                    // System entries are passed through the per-phase converter; custom entries
                    // return the stored number unchanged.
                    if (!IsCustom)
                    {
                        return PhaseToPhaseConverter.ConvertToPerPhase(this, item.Value);
                    }
                    return item.Value;
                }
                return null;
            }
            set
            {
                if (AddParameterItem(nameof(StatorResistance), "StatorResistance", value))
                {
                    OnPropertyChanged(nameof(StatorResistance));
                    // The computed Ki uses stator resistance, so it is notified as well.
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        [ParameterMapping("Ld", "TransientInductance")]
        public decimal? Ld
        {
            get
            {
                if (TryFindParameterEntry("Ld", out var item))
                {
                    if (!IsCustom)
                    {
                        // Follows the same rule as stator resistance: only system entries are
                        // converted to per phase.
                        return PhaseToPhaseConverter.ConvertToPerPhase(this, item.Value);
                    }
                    return item.Value;
                }
                return null;
            }
            set
            {
                if (AddParameterItem(nameof(Ld), "Ld", value))
                {
                    OnPropertyChanged(nameof(Ld));
                    // Both computed gains use Ld, so both are notified.
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

#endregion

        internal PermanentMagnetServoMotor(MechanicalDeviceBuilder builder)
            : base(builder)
        { }

        /// <summary>
        /// Starts from the base entry parameters and appends the two current-controller parameters
        /// from the source when it has them and they are not already listed, so neither appears
        /// twice.
        /// </summary>
        public override IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source)
        {
            var fullList = new List<IParameter>(base.GetEntryParameters(source));

            var currentLoopKpGain = source.Parameter("CurrentControllerKp");
            if (currentLoopKpGain != null && !fullList.Contains(currentLoopKpGain))
                fullList.Add(currentLoopKpGain);

            var currentLoopKiGain = source.Parameter("CurrentControllerKi");
            if (currentLoopKiGain != null && !fullList.Contains(currentLoopKiGain))
                fullList.Add(currentLoopKiGain);

            return fullList;
        }

        /// <summary>
        /// Stores the device first and then notifies both gains, since their fallback values depend
        /// on it.
        /// </summary>
        public override void SetDevice(IDevice device)
        {
            base.SetDevice(device);
            OnPropertyChanged(nameof(CurrentLoopKpGain));
            OnPropertyChanged(nameof(CurrentLoopKiGain));
        }

        public override bool ParametersEqual(object other)
        {
            var motor = other as IPermanentMagnetServoMotor;
            if (motor == null)
                return false;

            // Both compatibility lists come back non-null from their getters, so ScrambledEquals
            // is never called on null here. Gains, resistance and Ld are compared only through the
            // base parameter-item check.
            if (base.ParametersEqual(motor)
            && CurrentStall == motor.CurrentStall
            && Kt == motor.Kt
            && Ke == motor.Ke
            && MotorThermalTimeConstant1 == motor.MotorThermalTimeConstant1
            && TorqueNominal == motor.TorqueNominal
            && CompatibleTemperatureFeedbackTypes.ScrambledEquals(motor.CompatibleTemperatureFeedbackTypes)
            && CompatibleHoldingBrakeTypes.ScrambledEquals(motor.CompatibleHoldingBrakeTypes))
                return true;

            return false;
        }

        public override int CompareTo(IMotor other)
        {
            var result = base.CompareTo(other);
            if (result != 0)
                return result;

            // Reached only on a base tie; a motor that is not a servo motor then ranks this one as
            // -1.
            if (!(other is IPermanentMagnetServoMotor motor))
                return -1;

            // As in the process motor, a value is compared only when this motor has it;
            // decimal.CompareTo on a boxed null returns 1, so 2.0 against a missing stall current
            // gives 1.
            if (CurrentStall != null)
            {
                result = CurrentStall.Value.CompareTo(motor.CurrentStall);
                if (result != 0)
                    return result;
            }

            if (Kt != null)
            {
                result = Kt.Value.CompareTo(motor.Kt);
                if (result != 0)
                    return result;
            }

            if (Ke != null)
            {
                result = Ke.Value.CompareTo(motor.Ke);
                if (result != 0)
                    return result;
            }

            if (MotorThermalTimeConstant1 != null)
            {
                result = MotorThermalTimeConstant1.Value.CompareTo(motor.MotorThermalTimeConstant1);
                if (result != 0)
                    return result;
            }

            if (TorqueNominal != null)
            {
                // The final comparison has no early exit, so equal torque ends at 0.
                result = TorqueNominal.Value.CompareTo(motor.TorqueNominal);
            }

            return result;
        }
    }
}
