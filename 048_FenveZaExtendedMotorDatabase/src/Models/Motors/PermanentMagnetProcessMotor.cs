namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    using FenveZa.Devices;
    using FenveZa.ExtendedMotorDatabase.Enums;
    using FenveZa.ExtendedMotorDatabase.Models.Database;
    using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
    using FenveZa.Mechanical.Motors;

    /// <summary>
    /// Represents a PermanentMagnet motor used within processes.
    /// </summary>
    /// <seealso cref="Motor" />
    /// <seealso cref="IPermanentMagnetProcessMotor" />
    public class PermanentMagnetProcessMotor : Motor, IPermanentMagnetProcessMotor
    {
        /// <inheritdoc />
        public override DatabaseEntryType Type => DatabaseEntryType.PMProcessMotors;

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
            // Written through AddNumericItem; read as any numeric item, so a parameter item of
            // this name in a file is read as well.
            get => this.TryFindEntryItemByName("CurrentNominal_Sensorless", out IInfoNumericItem item) ? item.Value : null;
            set
            {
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
                // Unlike the hybrid motor, this reads by item name rather than by mapped parameter
                // entry.
                return this.TryFindEntryItemByName("OverCurrentPercentage", out IParameterItem item) ? item.Value : null;
            }

            set
            {
                if (this.EntryModifier.AddParameterItem(
                        "OverCurrentPercentage", 
                        "OverCurrentTripLevelRated",
                        value))
                {
                    this.OnPropertyChanged(nameof(this.OverCurrentPercentage));
                }
            }
        }

        /// <summary>
        /// Gets or sets the back emf constant value.
        /// </summary>
        [ParameterMapping("Ke")]
        public decimal? Ke
        {
            get => this.TryFindParameterEntry("Ke", out IParameterItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("Ke", "Ke", value))
                {
                    this.OnPropertyChanged(nameof(this.Ke));
                }
            }
        }

        /// <summary>
        /// Gets or sets the switching frequency of the motor.
        /// </summary>
        [SwitchingFrequencyMapping]
        public decimal? SwitchingFrequency
        {
            // The item name SwitchingFreqency is spelt this way in both getter and setter, and
            // stored data is looked up by it, so it must stay identical in both.
            get => this.TryFindEntryItemByName("SwitchingFreqency", out IParameterItem item) ? item.Value : null;
            set
            {
                // Stored under SwitchingFreqency but mapped to the drive parameter
                // MaxSwitchingFrequency.
                if (this.EntryModifier.AddParameterItem("SwitchingFreqency", "MaxSwitchingFrequency", value))
                {
                    this.OnPropertyChanged(nameof(this.SwitchingFrequency));
                }
            }
        }

        /// <summary>
        /// Gets or sets the voltage headroom of the motor.
        /// </summary>
        [ParameterMapping("VoltageHeadroom")]
        public decimal? VoltageHeadroom
        {
            get => this.TryFindEntryItemByName("VoltageHeadroom", out IParameterItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("VoltageHeadroom", "VoltageHeadroom", value))
                {
                    this.OnPropertyChanged(nameof(this.VoltageHeadroom));
                }
            }
        }

        /// <summary>
        /// Gets or sets the motor thermal time constant.
        /// </summary>
        [ParameterMapping("MotorThermalTimeConstant1")]
        public decimal? MotorThermalTimeConstant1
        {
            get => this.TryFindEntryItemByName("MotorThermalTimeConstant1", out IParameterItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("MotorThermalTimeConstant1", "MotorThermalTimeConstant1", value))
                {
                    this.OnPropertyChanged(nameof(this.MotorThermalTimeConstant1));
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PermanentMagnetProcessMotor" /> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        internal PermanentMagnetProcessMotor(IDatabaseEntryBuilder builder)
            : base(builder)
        {
        }

        /// <summary>
        /// Determines if the parameters of the current instance equal the parameters of the specified object.
        /// return="true" if the objects are equal; otherwise, false.
        /// </summary>
        /// <param name="other">The object to compare to.</param>
        public override bool ParametersEqual(object other)
        {
            if (!(other is IPermanentMagnetProcessMotor motor))
            {
                return false;
            }

            // All six extra values must match, with missing values equal only to missing values.
            return base.ParametersEqual(motor)
                && this.CurrentNominalSensorless == motor.CurrentNominalSensorless
                && this.OverCurrentPercentage == motor.OverCurrentPercentage
                && this.Ke == motor.Ke
                && this.SwitchingFrequency == motor.SwitchingFrequency
                && this.VoltageHeadroom == motor.VoltageHeadroom
                && this.MotorThermalTimeConstant1 == motor.MotorThermalTimeConstant1;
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

            // Any other motor kind that ties on shared items sorts after this one, from either
            // side.
            if (!(other is IPermanentMagnetProcessMotor motor))
            {
                return -1;
            }

            // Each value is compared only when this motor has it; a present value sorts after a
            // missing one on the other motor.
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

            if (this.Ke.HasValue)
            {
                result = this.Ke.Value.CompareTo(motor.Ke);

                if (result != 0)
                {
                    return result;
                }
            }

            if (this.SwitchingFrequency.HasValue)
            {
                result = this.SwitchingFrequency.Value.CompareTo(motor.SwitchingFrequency);

                if (result != 0)
                {
                    return result;
                }
            }

            if (this.VoltageHeadroom.HasValue)
            {
                result = this.VoltageHeadroom.Value.CompareTo(motor.VoltageHeadroom);

                if (result != 0)
                {
                    return result;
                }
            }

            if (this.MotorThermalTimeConstant1.HasValue)
            {
                // The final comparison is returned directly; if the time constant is missing, the
                // earlier tie of 0 stands.
                result = this.MotorThermalTimeConstant1.Value.CompareTo(motor.MotorThermalTimeConstant1);
            }

            return result;
        }
    }
}
