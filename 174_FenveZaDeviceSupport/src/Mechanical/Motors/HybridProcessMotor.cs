/*
 * Models a permanent-magnet hybrid process motor whose properties read and write the device's
 * numeric info items or drive parameter items, returning null when an entry is missing. The
 * current-loop gains differ: when no stored parameter exists, CurrentGainsCalculator computes
 * them, Kp from the attached device and Ld, and Ki from Kp, Ld and StatorResistance. For that
 * reason each setter, and SetDevice, also raises change notifications for the gains its value
 * feeds. When HybridMotorFixedParameters reports fixed parameters for the device and motor, those
 * values are written before the base ApplyToSource, and their visible parameters join the entry
 * parameter list.
 */
using System;
using System.Collections.Generic;
using FenveZa.Common;
using FenveZa.Common.Utils;
using FenveZa.DeviceSupport.Mechanical.Parameters;
using FenveZa.DeviceSupport.Mechanical.Parameters.BaseDriveSettings;
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Motors;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Mechanical.Motors
{
    public class HybridProcessMotor : Motor, IHybridProcessMotor
    {
        public override MechanicalDeviceType Type => MechanicalDeviceType.HybridProcessMotors;

        public override bool IsPermanentMagnet => true;

        public decimal? CurrentNominalSensorless
        {
            get
            {
                // Reads the numeric item the setter stores through AddNumericItem. Reader and
                // writer must stay on the same entry name.
                if (!TryFindEntryItemByName("CurrentNominal_Sensorless", out MechanicalDeviceInfoNumericItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddNumericItem("CurrentNominal_Sensorless", value))
                    OnPropertyChanged(nameof(CurrentNominalSensorless));
            }
        }

        /// <summary>
        /// OverCurrentPercentage
        /// </summary>
        [ParameterMapping("OverCurrentTripLevelRated")]
        public decimal? OverCurrentPercentage
        {
            get
            {
                if (!TryFindParameterEntry("OverCurrentTripLevelRated", out MechanicalDeviceParameterItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("OverCurrentPercentage", "OverCurrentTripLevelRated", value))
                    OnPropertyChanged(nameof(OverCurrentPercentage));
            }
        }

        /// <summary>
        /// Motor BackEmf for Hybrids
        /// </summary>
        [ParameterMapping("Ke")]
        public decimal? Ke
        {
            get
            {
                if (!TryFindParameterEntry("Ke", out MechanicalDeviceParameterItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("Ke", "Ke", value))
                    OnPropertyChanged(nameof(Ke));
            }
        }

        internal HybridProcessMotor(MechanicalDeviceBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// The fixed values are written before the base apply runs. Only the base result is
        /// returned, so the fixed step never changes the reported outcome.
        /// </summary>
        public override bool ApplyToSource(IDeviceParameterAccessor source)
        {
            if (HybridMotorFixedParameters.HasFixedParameters(Device, this))
                HybridMotorFixedParameters.ApplyFixedParameterValues(Device, this, source);

            return base.ApplyToSource(source);
        }

        /// <summary>
        /// Constant false for this motor type; no stored entry changes it.
        /// </summary>
        public bool IsPhaseToPhase => false;

        /// <summary>
        /// Current LoopKPGain
        /// </summary>
        [ParameterMapping("CurrentControllerKp")]
        public decimal? CurrentLoopKpGain
        {
            get
            {
                // The calculated value is not stored here, so each read repeats the calculation
                // until a CurrentControllerKp parameter exists.
                if (!TryFindParameterEntry("CurrentControllerKp", out MechanicalDeviceParameterItem entry))
                {
                    // If unavailable, try to calculate it.
                    return CurrentGainsCalculator.CalculateCurrentLoopKpGain(Device, Ld);
                }

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("CurrentLoopKpGain", "CurrentControllerKp", value))
                {
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    // Ki is notified as well, because its fallback calculation reads
                    // CurrentLoopKpGain.
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        /// <summary>
        /// Current LoopKIGain
        /// </summary>
        [ParameterMapping("CurrentControllerKi")]
        public decimal? CurrentLoopKiGain
        {
            get
            {
                // The Ki fallback reads CurrentLoopKpGain, which may itself be calculated, so with
                // neither parameter stored both calculations run in a chain.
                if (!TryFindParameterEntry("CurrentControllerKi", out MechanicalDeviceParameterItem entry))
                {
                    // If unavailable, try to calculate it.
                    return CurrentGainsCalculator.CalculateCurrentLoopKiGain(CurrentLoopKpGain,
                        Ld,
                        StatorResistance);
                }

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("CurrentLoopKiGain", "CurrentControllerKi", value))
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
            }
        }

        #region Current Gain Inputs

        /// <summary>
        /// Resistance of the stator windings of the motor 20°C
        /// </summary>
        [ParameterMapping("StatorResistance")]
        public decimal? StatorResistance
        {
            get
            {
                if (!TryFindParameterEntry("StatorResistance", out MechanicalDeviceParameterItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("StatorResistance", "StatorResistance", value))
                {
                    OnPropertyChanged(nameof(StatorResistance));
                    // The Ki fallback takes stator resistance, so a new resistance can change a
                    // calculated Ki.
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }

        /// <summary>
        /// LdInductance of the motor in mH
        /// </summary>
        [ParameterMapping("Ld", "TransientInductance")]
        public decimal? Ld
        {
            get
            {
                // The mapping lists two parameter names, but the getter and setter use only the Ld
                // entry.
                if (!TryFindParameterEntry("Ld", out MechanicalDeviceParameterItem entry))
                    return null;

                return entry.Value;
            }
            set
            {
                if (AddParameterItem("Ld", "Ld", value))
                {
                    OnPropertyChanged(nameof(Ld));
                    // Both gain fallbacks take Ld, so listeners of both are told to re-read.
                    OnPropertyChanged(nameof(CurrentLoopKpGain));
                    OnPropertyChanged(nameof(CurrentLoopKiGain));
                }
            }
        }
        #endregion

        #region Overrides of MotorAbstract

        /// <inheritdoc />
        /// <summary>
        /// Gets the parameters that will be used to entry this mechanical device's from the specified source.
        /// </summary>
        /// <param name="source">The parameter source.</param>
        /// <returns></returns>
        /// <remarks>This method does <i>not</i>, however set, the status to matched if all entry parameters match.</remarks>
        public override IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source)
        {
            // The base result is copied into a list so that extra parameters can be appended and
            // checked for duplicates.
            var parameters = new List<IParameter>(base.GetEntryParameters(source));
            var kp = source.Parameter("CurrentControllerKp");
            // Each gain parameter is added only when the source has it and it is not already
            // listed, so the list holds at most one entry for it.
            if (kp != null && !parameters.Contains(kp))
            {
                parameters.Add(kp);
            }

            var ki = source.Parameter("CurrentControllerKi");
            if (ki != null && !parameters.Contains(ki))
            {
                parameters.Add(ki);
            }

            if (HybridMotorFixedParameters.HasFixedParameters(Device, this))
            {
                foreach (var kvp in HybridMotorFixedParameters.GetParametersToUpdate(Device, this, source))
                {
                    var param = source?.Parameter(kvp.Key);
                    // A key with no matching parameter, or one that is hidden, is skipped instead
                    // of added.
                    if (param != null && param.Visible && !parameters.Contains(param))
                        parameters.Add(param);
                }
            }

            return parameters;
        }
        #endregion

        #region Overrides of MotorAbstract

        /// <inheritdoc />
        public override void SetDevice(IDevice device)
        {
            // The base call must install the device first, because the Kp fallback reads Device;
            // only then are both gains notified so that listeners recompute against the new
            // device.
            base.SetDevice(device);
            OnPropertyChanged(nameof(CurrentLoopKpGain));
            OnPropertyChanged(nameof(CurrentLoopKiGain));
        }
        #endregion

        #region Overrides of MechanicalDevice

        /// <summary>
        /// Reports if the mechanical device is equal based on the parameter items
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool ParametersEqual(object other)
        {
            if (!(other is IHybridProcessMotor otherMotor))
                return false;

            // The cast reference is the same object as other, so the base sees the original
            // argument.
            return base.ParametersEqual(otherMotor) &&
                   Nullable.Equals(CurrentNominalSensorless, otherMotor.CurrentNominalSensorless) &&
                   Nullable.Equals(OverCurrentPercentage, otherMotor.OverCurrentPercentage) &&
                   Nullable.Equals(Ke, otherMotor.Ke);
        }

        #endregion

        #region Implement IComparable

        /// <inheritdoc />
        public override int CompareTo(IMotor other)
        {
            var baseCompare = base.CompareTo(other);
            if (baseCompare != 0)
                return baseCompare;

            // After a base tie, a motor that is not a hybrid process motor gets -1, so this motor
            // sorts before it.
            if (!(other is IHybridProcessMotor otherMotor))
                return -1;

            if (CurrentNominalSensorless != null)
            {
                // The boxed nullable rule applies here too: with this value set and the other's
                // null, CompareTo returns 1.
                baseCompare = CurrentNominalSensorless.Value.CompareTo(otherMotor.CurrentNominalSensorless);
                if (baseCompare != 0)
                    return baseCompare;
            }

            if (OverCurrentPercentage != null)
            {
                baseCompare = OverCurrentPercentage.Value.CompareTo(otherMotor.OverCurrentPercentage);
                if (baseCompare != 0)
                    return baseCompare;
            }

            // Ke is the last field, so its result is returned directly; when Ke is null, the 0
            // from the earlier ties is returned.
            if (Ke != null)
            {
                baseCompare = Ke.Value.CompareTo(otherMotor.Ke);
                return baseCompare;
            }

            return baseCompare;
        }
        #endregion
    }
}
