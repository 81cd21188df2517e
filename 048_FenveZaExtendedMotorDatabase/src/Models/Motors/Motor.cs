namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using FenveZa.Devices;
    using FenveZa.ExtendedMotorDatabase.Models.Database;
    using FenveZa.ExtendedMotorDatabase.Parameters.Mappings;
    using FenveZa.Parameters;
    using FenveZa.Mechanical.Motors;

    /// <summary>
    /// The base class for all motors.
    /// </summary>
    /// <seealso cref="DatabaseEntry" />
    /// <seealso cref="IMotor" />
    public abstract class Motor : DatabaseEntry, IMotor
    {
        /// <summary>
        /// Gets the device the motor is being applied to.
        /// </summary>
        protected IDevice Device { get; private set; }

        /// <inheritdoc/>
        public abstract bool IsPermanentMagnet { get; }

        /// <summary>
        /// Gets or sets the default voltage of the motor.
        /// </summary>
        [ParameterMapping("RatedVoltage")]
        public int? Voltage
        {
            // The rated voltage is read as an integer from the stored parameter value.
            get => this.TryFindParameterEntry("RatedVoltage", out IParameterItem item) ? item.PValue.AsInt : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("Voltage", "RatedVoltage", value))
                {
                    this.OnPropertyChanged(nameof(this.Voltage));
                }
            }
        }

        /// <summary>
        /// Gets or sets the current of the motor.
        /// </summary>
        [RatedCurrentMapping]
        public decimal? CurrentNominal
        {
            get => this.TryFindParameterEntry("RatedCurrent", out IParameterItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("CurrentNominal", "RatedCurrent", value))
                {
                    this.OnPropertyChanged(nameof(this.CurrentNominal));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of poles of the motor.
        /// </summary>
        [NumberOfMotorPolesMapping]
        public int? Poles
        {
            // Either NumberOfMotorPoles or NumberOfPoles is accepted when reading, but writes
            // always go to NumberOfMotorPoles.
            get => this.TryFindParameterEntry(new[] { "NumberOfMotorPoles", "NumberOfPoles" }, out IParameterItem item) ? item.PValue.AsInt : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("Poles", "NumberOfMotorPoles", value))
                {
                    this.OnPropertyChanged(nameof(this.Poles));
                    // PolePairs is derived from Poles, so its listeners are told too.
                    this.OnPropertyChanged(nameof(this.PolePairs));
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of polepairs of the motor.
        /// </summary>
        public int? PolePairs
        {
            // Integer division: 6 poles gives 3 pairs, 5 poles gives 2. No pole count gives 0, not
            // null.
            get => this.Poles / 2 ?? 0;
            // A null value clears Poles; 3 pairs stores 6 poles.
            set => this.Poles = value * 2;
        }

        /// <summary>
        /// Gets or sets the FrameSize of the motor.
        /// </summary>
        public int? FrameSize
        {
            get => this.TryFindEntryItemByName("FrameSize", out IInfoNumericItem item) ? (int?)item.Value : null;
            set
            {
                if (this.EntryModifier.AddNumericItem("FrameSize", value))
                {
                    this.OnPropertyChanged(nameof(this.FrameSize));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Default Speed of the motor.
        /// </summary>
        [ParameterMapping("RatedSpeed")]
        public decimal? Speed
        {
            // The getter looks up the item name Speed, while the setter maps it to RatedSpeed.
            get => this.TryFindEntryItemByName("Speed", out IParameterItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddParameterItem("Speed", "RatedSpeed", value))
                {
                    this.OnPropertyChanged(nameof(this.Speed));
                }
            }
        }

        /// <summary>
        /// Gets or sets the power.
        /// </summary>
        public decimal? Power
        {
            get => this.TryFindEntryItemByName("Power", out IInfoNumericItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddNumericItem("Power", value))
                {
                    this.OnPropertyChanged(nameof(this.Power));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Series.
        /// </summary>
        public string Series
        {
            get => this.TryFindEntryItemByName("Series", out IInfoStringItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddStringItem("Series", "Series", value))
                {
                    this.OnPropertyChanged(nameof(this.Series));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Length.
        /// </summary>
        public string Length
        {
            get => this.TryFindEntryItemByName("Length", out IInfoStringItem item) ? item.Value : null;
            set
            {
                if (this.EntryModifier.AddStringItem("Length", "Length", value))
                {
                    this.OnPropertyChanged(nameof(this.Length));
                }
            }
        }

        /// <inheritdoc/>
        public IList<string> AssociatedMechanicalDevices
        {
            get
            {
                if (this.TryFindEntryItemByName("CompatiblePositionFeedbackTypes", out IStringCollectionItem item))
                {
                    return item;
                }

                // Only custom entries gain a persisted, editable collection; others get a new
                // detached collection each time, so additions to it are not stored.
                if (this.IsCustom)
                {
                    // Make sure the entry has the correct items & return it.
                    this.AddItem(new StringCollection { Name = "CompatiblePositionFeedbackTypes" });
                    return this.FindEntryItemByName<IStringCollectionItem>("CompatiblePositionFeedbackTypes");
                }

                return new StringCollection();
            }
        }

        /// <summary>
        /// Sets the device the motor is being applied to.
        /// </summary>
        /// <remarks>
        /// Any sensitive calculations can then be refreshed based on the selected device.
        /// </remarks>
        /// <param name="device">The device.</param>
        public virtual void SetDevice(IDevice device)
        {
            this.Device = device;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Motor"/> class.
        /// </summary>
        /// <param name="builder">The builder.</param>
        protected Motor(IDatabaseEntryBuilder builder)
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
            if (!(other is IMotor motor))
            {
                return false;
            }

            // Only parameter items of this entry are checked; a parameter present only on the
            // other motor does not make them unequal.
            foreach (string name in Items.OfType<IParameterItem>().Select(p => p.Name))
            {
                bool found = this.TryFindEntryItemByName(name, out IParameterItem entry1);

                if (found != ((IDatabaseEntry)motor).TryFindEntryItemByName(name, out IParameterItem entry2))
                {
                    return false;
                }

                // PValue is compared with !=, so the outcome depends on that type's equality
                // operator.
                if (found && entry1.PValue != entry2.PValue)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// </returns>
        public virtual int CompareTo(IMotor other)
        {
            int result = 0;

            // Items are walked in this entry's order, and the first difference decides. An item
            // missing on either side gives -1 whichever motor is missing it.
            foreach (string name in Items.Select(p => p.Name))
            {
                bool found = this.TryFindEntryItemByName(name, out IDatabaseEntryItem entry1);

                if (found != ((IDatabaseEntry)other).TryFindEntryItemByName(name, out IDatabaseEntryItem entry2))
                {
                    return -1;
                }

                if (found)
                {
                    // Raw values are compared as text, ignoring case, so numbers order by
                    // characters: "10" sorts before "9".
                    result = string.Compare(entry1.RawValue, entry2.RawValue, StringComparison.InvariantCultureIgnoreCase);

                    if (result != 0)
                    {
                        return result;
                    }
                }
            }

            // Stays 0 when every item of this entry matches the other, even if the other has extra
            // items.
            return result;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var output = new StringBuilder();

            output.AppendLine($"Type : {this.Type}");
            output.AppendLine(this.IsCustom ? "Custom Entry" : "System Entry");
            output.AppendLine("Manufacturer : " + this.Manufacturer);
            output.AppendLine("Model : " + this.Model);
            output.AppendLine($"FrameSize : {this.FrameSize}");
            output.AppendLine($"CurrentNominal : {this.CurrentNominal}");

            return output.ToString();
        }

        /// <summary>
        /// The per phase identifier.
        /// </summary>
        protected const string PerPhaseIdentifier = "per ph";

        /// <summary>
        /// The phase to phase identifier.
        /// </summary>
        protected const string PhaseToPhaseIdentifier = "ph to ph";
    }
}
