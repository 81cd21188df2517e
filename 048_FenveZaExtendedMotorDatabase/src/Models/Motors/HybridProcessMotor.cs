namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Devices;
    using FenveZa.ExtendedMotorDatabase.Calculators;
    using FenveZa.ExtendedMotorDatabase.Enums;
    using FenveZa.ExtendedMotorDatabase.Models.Database;
    using FenveZa.ExtendedMotorDatabase.Parameters.BaseDriveSettings;
    using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Mechanical.Motors;

    /// <summary>
    /// Represents a hybrid motor used within processes.
    /// </summary>
    /// <seealso cref="Motor" />
    /// <seealso cref="IHybridProcessMotor" />
    public class HybridProcessMotor : Motor, IHybridProcessMotor
    {
        /// <inheritdoc />
        public override DatabaseEntryType Type => DatabaseEntryType.HybridProcessMotors;

        /// <summary>
        /// Gets a value indicating whether this is a permanent motor.
        /// </summary>
        public override bool IsPermanentMagnet => true;

        /// <summary>
        /// Gets or sets the nominal current sensorless.
        /// </summary>
        /// <value>
        /// The nominal current sensorless.
        /// </value>
        public decimal? CurrentNominalSensorless
        {
            // CurrentNominal_Sensorless is read as a plain named entry item, not through a device
            // parameter mapping, so it carries no ParameterMapping attribute.
            get
            {
                if (!this.TryFindEntryItemByName("CurrentNominal_Sensorless", out IInfoNumericItem item))
                {
                    return null;
                }

                return item.Value;
            }

            set
            {
                // The change event fires only when the modifier reports the stored item actually
                // changed, so writing an equal value raises nothing.
                if (this.EntryModifier.AddNumericItem("CurrentNominal_Sensorless", value))
                {
                    this.OnPropertyChanged(nameof(this.CurrentNominalSensorless));
                }
            }
        }

        /// <summary>
        /// Gets or sets the over current percentage.
        /// </summary>
        /// <value>
        /// The over current percentage.
        /// </value>
        [ParameterMapping("OverCurrentTripLevelRated")]
        public decimal? OverCurrentPercentage
        {
            get
            {
                if (!this.TryFindParameterEntry("OverCurrentTripLevelRated", out IParameterItem item))
                {
                    return null;
                }

                return item.Value;
            }

            set
            {
                // The entry item is named OverCurrentPercentage but maps to the drive parameter
                // OverCurrentTripLevelRated; the getter looks it up by the parameter name, so both
                // names must stay in step.
                if (this.EntryModifier.AddParameterItem("OverCurrentPercentage", "OverCurrentTripLevelRated", value))
                {
                    this.OnPropertyChanged(nameof(this.OverCurrentPercentage));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Ke parameter.
        /// </summary>
        [ParameterMapping("Ke")]
        public decimal? Ke
        {
            get
            {
                if (!this.TryFindParameterEntry("Ke", out IParameterItem item))
                {
                    return null;
                }

                return item.Value;
            }

            set
            {
                if (this.EntryModifier.AddParameterItem("Ke", "Ke", value))
                {
                    this.OnPropertyChanged(nameof(this.Ke));
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HybridProcessMotor" /> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        internal HybridProcessMotor(IDatabaseEntryBuilder builder)
            : base(builder)
        {
        }

        /// <inheritdoc />
        public override bool ApplyToSource(IDeviceParameterAccessor source)
        {
            // Fixed values are written to the drive before the base class applies the motor's own
            // parameters, so any mapped motor value for the same parameter is written after the
            // fixed one.
            if (HybridMotorFixedParameters.HasFixedParameters(this.Device, this))
            {
                HybridMotorFixedParameters.ApplyFixedParameterValues(this.Device, this, source);
            }

            // The result reflects only the base apply step; the fixed-value step reports no
            // outcome here.
            return base.ApplyToSource(source);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is phase to phase.
        /// </summary>
        public bool IsPhaseToPhase => false;

        /// <summary>
        /// Gets or sets the current loop KP gain.
        /// </summary>
        [ParameterMapping("CurrentControllerKp")]
        public decimal? CurrentLoopKpGain
        {
            get
            {
                if (!this.TryFindParameterEntry("CurrentControllerKp", out IParameterItem item))
                {
                    // With no stored Kp, the gain is derived from the current device and Ld, so
                    // the value changes after SetDevice or an Ld change even though nothing was
                    // stored.
                    return CurrentGainsCalculator.CalculateCurrentLoopKpGain(this.Device, this.Ld);
                }

                return item.Value;
            }

            set
            {
                // Storing Kp also invalidates Ki, because a derived Ki is computed from Kp.
                if (this.EntryModifier.AddParameterItem("CurrentLoopKpGain", "CurrentControllerKp", value))
                {
                    this.OnPropertyChanged(nameof(this.CurrentLoopKpGain));
                    this.OnPropertyChanged(nameof(this.CurrentLoopKiGain));
                }
            }
        }

        /// <summary>
        /// Gets or sets the current loop KI gain.
        /// </summary>
        [ParameterMapping("CurrentControllerKi")]
        public decimal? CurrentLoopKiGain
        {
            get
            {
                if (!this.TryFindParameterEntry("CurrentControllerKi", out IParameterItem item))
                {
                    // With no stored Ki, it is derived from Kp (itself possibly derived), Ld and
                    // stator resistance, so a change to any of these alters the reported Ki.
                    return CurrentGainsCalculator.CalculateCurrentLoopKiGain(this.CurrentLoopKpGain, this.Ld, this.StatorResistance);
                }

                return item.Value;
            }

            set
            {
                if (this.EntryModifier.AddParameterItem("CurrentLoopKiGain", "CurrentControllerKi", value))
                {
                    this.OnPropertyChanged(nameof(this.CurrentLoopKiGain));
                }
            }
        }

        /// <summary>
        /// Gets or sets the stator resistance.
        /// </summary>
        [ParameterMapping("StatorResistance")]
        public decimal? StatorResistance
        {
            get
            {
                if (!this.TryFindParameterEntry("StatorResistance", out IParameterItem item))
                {
                    return null;
                }

                return item.Value;
            }

            set
            {
                if (this.EntryModifier.AddParameterItem("StatorResistance", "StatorResistance", value))
                {
                    this.OnPropertyChanged(nameof(this.StatorResistance));
                    // Ki may be derived from stator resistance, so its listeners are told as well.
                    this.OnPropertyChanged(nameof(this.CurrentLoopKiGain));
                }
            }
        }

        /// <summary>
        /// Gets or sets the ld value of the motor.
        /// </summary>
        [ParameterMapping("Ld", "TransientInductance")]
        public decimal? Ld
        {
            get
            {
                if (!this.TryFindParameterEntry("Ld", out IParameterItem item))
                {
                    return null;
                }

                return item.Value;
            }

            set
            {
                if (this.EntryModifier.AddParameterItem("Ld", "Ld", value))
                {
                    this.OnPropertyChanged(nameof(this.Ld));
                    // Both gains may be derived from Ld, so both are refreshed when it changes.
                    this.OnPropertyChanged(nameof(this.CurrentLoopKpGain));
                    this.OnPropertyChanged(nameof(this.CurrentLoopKiGain));
                }
            }
        }

        /// <summary>
        /// Returns all known motor parameters.
        /// </summary>
        /// <param name="source">The source device.</param>
        /// <returns>All known parameters.</returns>
        public override IEnumerable<IParameter> GetEntryParameters(IDeviceParameterAccessor source)
        {
            // Copying into a list lets the gain and fixed parameters be appended without changing
            // the base result; Contains checks keep each parameter listed only once.
            var parameters = new List<IParameter>(base.GetEntryParameters(source));

            // Add current loop gains required for each motor.
            IParameter param = source.Parameter("CurrentControllerKp");

            // Parameters the source device does not offer come back null and are skipped.
            if (param != null && !parameters.Contains(param))
            {
                parameters.Add(param);
            }

            param = source.Parameter("CurrentControllerKi");

            if (param != null && !parameters.Contains(param))
            {
                parameters.Add(param);
            }

            // Check if the device has any parameters that need to be fixed to a certain value.
            // They will be updated when the motor is applied to the device.
            if (HybridMotorFixedParameters.HasFixedParameters(this.Device, this))
            {
                // Get the parameters and values that will be changed.
                foreach (KeyValuePair<string, PValue> keyValuePair in HybridMotorFixedParameters.GetParametersToUpdate(this.Device, this, source))
                {
                    // Only visible parameters are added; hidden fixed parameters are still written
                    // on apply but not shown.
                    IParameter destinationParameter = source?.Parameter(keyValuePair.Key);

                    // If the parameter is visible and is not already in the list, add it so that the user will see it on the parameters screen.
                    if (destinationParameter != null && destinationParameter.Visible && !parameters.Contains(destinationParameter))
                    {
                        parameters.Add(destinationParameter);
                    }
                }
            }

            return parameters;
        }

        /// <inheritdoc />
        public override void SetDevice(IDevice device)
        {
            base.SetDevice(device);

            // The gain getters may depend on the device, so a device change announces both gains
            // even though no stored value changed.
            this.OnPropertyChanged(nameof(this.CurrentLoopKpGain));
            this.OnPropertyChanged(nameof(this.CurrentLoopKiGain));
        }

        /// <summary>
        /// Determines if the parameters of the current instance equal the parameters of the specified object.
        /// return="true" if the objects are equal; otherwise, false.
        /// </summary>
        /// <param name="other">The object to compare to.</param>
        public override bool ParametersEqual(object other)
        {
            // Comparison against any other motor kind is always unequal.
            if (!(other is IHybridProcessMotor motor))
            {
                return false;
            }

            // Nullable equality treats two missing values as equal and a missing value as unequal
            // to any number.
            return base.ParametersEqual(motor)
                && this.CurrentNominalSensorless == motor.CurrentNominalSensorless
                && this.OverCurrentPercentage == motor.OverCurrentPercentage
                && this.Ke == motor.Ke;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// </returns>
        public override int CompareTo(IMotor other)
        {
            int result = base.CompareTo(other);

            if (result != 0)
            {
                return result;
            }

            // A different motor kind that tied on the shared items always sorts after this one,
            // from either side, so the ordering is not symmetric.
            if (!(other is IHybridProcessMotor motor))
            {
                return -1;
            }

            // A missing value here skips the comparison, while a present value compared with a
            // missing one sorts after it, since a null nullable compares as smallest.
            if (this.CurrentNominalSensorless.HasValue)
            {
                result = this.CurrentNominalSensorless.Value.CompareTo(motor.CurrentNominalSensorless);

                if (result != 0)
                {
                    return result;
                }
            }

            if (this.OverCurrentPercentage.HasValue)
            {
                result = this.OverCurrentPercentage.Value.CompareTo(motor.OverCurrentPercentage);

                if (result != 0)
                {
                    return result;
                }
            }

            // The last comparison's result is returned directly; if Ke is missing, the tie from
            // the earlier steps stands.
            if (this.Ke.HasValue)
            {
                result = this.Ke.Value.CompareTo(motor.Ke);
            }

            return result;
        }
    }
}
