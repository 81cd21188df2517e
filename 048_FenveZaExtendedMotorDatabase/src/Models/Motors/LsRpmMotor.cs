/*
 * Exposes one kind of motor database entry whose settings are kept as named items in the entry,
 * not in fields. Each nullable property looks up its item by name through TryFindEntryItemByName.
 * Each setter writes through EntryModifier and raises a change notification only when the modifier
 * returns true. ParametersEqual and CompareTo first defer to the Motor base class, then check the
 * seven values this type adds, in a fixed order.
 */
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Extensions;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors {
    public class LsRpmMotor : Motor, ILsRpmMotor {
        #region Properties

        #region IDatabaseEntry

        /// <summary>
        /// Overrides the Motor base so the entry reports itself as LsRpmMotor.
        /// </summary>
        public override DatabaseEntryType Type {
            get { return DatabaseEntryType.LsRpmMotor; }
        }

        #endregion IDatabaseEntry

        #region ILsRpmMotor

        /// <summary>
        /// Unlike the other values here, this one is written with AddNumericItem and only its item
        /// name. The getter still looks it up as an IParameterItem and reads it as an
        /// IInfoNumericItem; a missing item reads as null.
        /// </summary>
        public decimal? CurrentNominal_Sensorless {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("CurrentNominal_Sensorless", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddNumericItem("CurrentNominal_Sensorless", value))
                    OnPropertyChanged();
            }
        }

        /// <summary>
        /// AddParameterItem takes the item name plus a second name, here OverCurrentTripLevelRated.
        /// PropertyChanged fires only when that call returns true.
        /// </summary>
        public decimal? OverCurrentPercentage {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("OverCurrentPercentage", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("OverCurrentPercentage", "OverCurrentTripLevelRated", value))
                    OnPropertyChanged();
            }
        }

        /// <summary>
        /// Ke is stored with the second name TorquePerAmpRfcs, but lookups use only the first name,
        /// Ke.
        /// </summary>
        public decimal? Ke {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("Ke", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("Ke", "TorquePerAmpRfcs", value))
                    OnPropertyChanged();
            }
        }

        public decimal? SwitchingFreqency {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("SwitchingFreqency", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("SwitchingFreqency", "MaxSwitchingFrequency", value))
                    OnPropertyChanged();
            }
        }

        public decimal? VoltageHeadroom {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("VoltageHeadroom", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("VoltageHeadroom", "VoltageHeadroom", value))
                    OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Be aware this is MotorThermalTimeConstant1, not thermal model time constant
        /// </summary>
        public decimal? MotorThermalTimeConstant1 {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("MotorThermalTimeConstant1", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("MotorThermalTimeConstant1", "MotorThermalTimeConstant1", value))
                    OnPropertyChanged();
            }
        }

        public decimal? Inertia {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("Inertia", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("Inertia", "MotorLoadInertia", value))
                    OnPropertyChanged();
            }
        }

        #endregion ILsRpmMotor

        #endregion Properties

        #region Construction

        /// <summary>
        /// Internal, so only code in this assembly that holds an IDatabaseEntryBuilder can create
        /// one; the builder goes straight to Motor.
        /// </summary>
        internal LsRpmMotor(IDatabaseEntryBuilder builder) : base(builder) {}

        #endregion Construction

        #region IMotor

        /// <summary>
        /// Anything that is not an ILsRpmMotor gives false. Nullable values compare with lifted ==,
        /// so two missing values count as equal, and a missing value never equals a present one.
        /// </summary>
        public override bool ParametersEqual(object other) {
            var o = other as ILsRpmMotor;
            if (o == null)
                return false;

            return base.ParametersEqual(o) &&
                   CurrentNominal_Sensorless == o.CurrentNominal_Sensorless &&
                   OverCurrentPercentage == o.OverCurrentPercentage &&
                   Ke == o.Ke &&
                   SwitchingFreqency == o.SwitchingFreqency &&
                   VoltageHeadroom == o.VoltageHeadroom &&
                   MotorThermalTimeConstant1 == o.MotorThermalTimeConstant1 &&
                   Inertia == o.Inertia;
        }

        /// <summary>
        /// Orders by the base comparison first; on a tie, a non-ILsRpmMotor gets -1. The values are
        /// then compared in a fixed order, and the first nonzero result wins. A value missing on
        /// this motor is skipped, whatever the other holds. A value present here but missing there
        /// gives a positive result, because the null boxes to a null object and
        /// decimal.CompareTo(object) ranks any decimal above null. Example: equal up to Ke, with
        /// 0.8 here and 0.6 there, the result is positive.
        /// </summary>
        public override int CompareTo(IMotor other) {
            var result = base.CompareTo(other);
            if (result != 0)
                return result;

            var lsRpmOther = other as ILsRpmMotor;
            if (lsRpmOther == null)
                return -1;

            if (CurrentNominal_Sensorless != null) {
                result = CurrentNominal_Sensorless.Value.CompareTo(lsRpmOther.CurrentNominal_Sensorless);
                if (result != 0)
                    return result;
            }

            if (OverCurrentPercentage != null) {
                result = OverCurrentPercentage.Value.CompareTo(lsRpmOther.OverCurrentPercentage);
                if (result != 0)
                    return result;
            }

            if (Ke != null) {
                result = Ke.Value.CompareTo(lsRpmOther.Ke);
                if (result != 0)
                    return result;
            }

            if (SwitchingFreqency != null) {
                result = SwitchingFreqency.Value.CompareTo(lsRpmOther.SwitchingFreqency);
                if (result != 0)
                    return result;
            }

            if (VoltageHeadroom != null) {
                result = VoltageHeadroom.Value.CompareTo(lsRpmOther.VoltageHeadroom);
                if (result != 0)
                    return result;
            }

            if (MotorThermalTimeConstant1 != null) {
                result = MotorThermalTimeConstant1.Value.CompareTo(lsRpmOther.MotorThermalTimeConstant1);
                if (result != 0)
                    return result;
            }

            // If Inertia is missing here, result still holds the 0 left by the earlier ties, so
            // motors that match fully compare as 0.
            if (Inertia != null)
                result = Inertia.Value.CompareTo(lsRpmOther.Inertia);

            return result;
        }

        #endregion IMotor
    }
}
