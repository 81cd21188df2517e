/*
 * Exposes the servo kind of motor database entry, whose values are named items in the entry, read
 * and written through the Motor base's lookup and modifier helpers. Stator resistance and Ld pass
 * through PhaseToPhaseConverter on every read and write, and the converter is given the motor
 * itself. The current-loop gains are never stored: they are recomputed on each read from the
 * attached device and those converted values. For that reason the StatorResistance, Ld and
 * IsPhaseToPhase setters and SetDevice raise PropertyChanged for the gains by name.
 */
using System;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.ExtendedMotorDatabase.Calculators;
using FenveZa.ExtendedMotorDatabase.DataConverters;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Extensions;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors {
    public class ServoMotor : Motor, IServoMotor {
        #region Properties

        #region IDatabaseEntry

        public override DatabaseEntryType Type {
            get { return DatabaseEntryType.ServoMotor; }
        }

        #endregion IDatabaseEntry

        #region IServoMotor

        /// <summary>
        /// Stored under CurrentStall with the second name RatedCurrent; PropertyChanged fires only
        /// when AddParameterItem returns true.
        /// </summary>
        public decimal? CurrentStall {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("CurrentStall", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("CurrentStall", "RatedCurrent", value))
                    OnPropertyChanged();
            }
        }

        public decimal? Kt {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("Kt", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("Kt", "TorquePerAmpRfcs", value))
                    OnPropertyChanged();
            }
        }

        public decimal? Ke {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("Ke", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("Ke", "Ke", value))
                    OnPropertyChanged();
            }
        }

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

        /// <summary>
        /// The getter converts the stored value with ConvertToPerPhase, and the setter stores
        /// RevertToPerPhase of the new value, both given this motor. A value written and then read
        /// back therefore passes through the converter both ways, and a missing item goes in as
        /// null.
        /// </summary>
        public decimal? StatorResistance {
            get {
                IParameterItem item;
                var value = this.TryFindEntryItemByName<IParameterItem>("StatorResistance", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;

                //motor lib has always per phase.
                //do the converting on the fly
                return PhaseToPhaseConverter.ConvertToPerPhase(this, value);
            }
            set {
                // CurrentLoopKiGain reads StatorResistance directly, so both gain names are raised
                // along with this property.
                if (EntryModifier.AddParameterItem("StatorResistance", "StatorResistance", PhaseToPhaseConverter.RevertToPerPhase(this, value))) {
                    OnPropertyChanged();
                    OnPropertyChanged("CurrentLoopKiGain");
                    OnPropertyChanged("CurrentLoopKpGain");
                }
            }
        }

        public decimal? Ld {
            get {
                IParameterItem item;
                var value = this.TryFindEntryItemByName<IParameterItem>("Ld", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;

                //motor lib has always per phase.
                //do the converting on the fly
                return PhaseToPhaseConverter.ConvertToPerPhase(this, value);
            }
            set {
                // Ld feeds CurrentLoopKpGain directly, and feeds CurrentLoopKiGain both directly
                // and through Kp, so both are raised on a change.
                if (EntryModifier.AddParameterItem("Ld", "Ld", PhaseToPhaseConverter.RevertToPerPhase(this, value))) {
                    OnPropertyChanged();
                    OnPropertyChanged("CurrentLoopKiGain");
                    OnPropertyChanged("CurrentLoopKpGain");
                }
            }
        }

        /// <summary>
        ///     Note requires that device be set to be meaningful
        /// </summary>
        public decimal? CurrentLoopKpGain {
            // Nothing is cached, so listeners learn of changes only through the notifications
            // raised by Ld, StatorResistance, IsPhaseToPhase and SetDevice.
            get { return CurrentGainsCalculator.CalculateCurrentLoopKpGain(Device, Ld); }
        }

        /// <summary>
        ///     Note requires that device be set to be meaningful
        /// </summary>
        public decimal? CurrentLoopKiGain {
            // Each read also recomputes CurrentLoopKpGain, then combines it with Ld and
            // StatorResistance in their converted form.
            get { return CurrentGainsCalculator.CalculateCurrentLoopKiGain(CurrentLoopKpGain, Ld, StatorResistance); }
        }

        public decimal? PositionFeedbackPhaseAngle {
            get {
                IParameterItem item;
                return this.TryFindEntryItemByName<IParameterItem>("PositionFeedbackPhaseAngle", out item) ? ((IInfoNumericItem)item).Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddParameterItem("PositionFeedbackPhaseAngle", "PosFbckPhaseAngle", value))
                    OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the other values, TorqueNominal is looked up directly as an IInfoNumericItem and
        /// written with AddNumericItem, which takes no second name.
        /// </summary>
        public decimal? TorqueNominal {
            get {
                IInfoNumericItem item;
                return this.TryFindEntryItemByName<IInfoNumericItem>("TorqueNominal", out item) ? item.Value : (decimal?)null;
            }
            set {
                if (EntryModifier.AddNumericItem("TorqueNominal", value))
                    OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reading this property can change the entry. When no item exists, an empty collection
        /// item is added through EntryModifier and the lookup runs again, so the list returned is
        /// the one found in the entry.
        /// </summary>
        public IList<string> CompatiblePositionFeedbackTypes {
            get {
                IStringCollectionItem result;
                this.TryFindEntryItemByName<IStringCollectionItem>("CompatiblePositionFeedbackTypes", out result);
                if (result != null)
                    return result;

                EntryModifier.AddStingCollectionItem("CompatiblePositionFeedbackTypes", string.Empty,
                                                     new string[0]);

                this.TryFindEntryItemByName<IStringCollectionItem>("CompatiblePositionFeedbackTypes", out result);
                return result;
            }
        }

        public IList<string> CompatibleTemperatureFeedbackTypes {
            get {
                IStringCollectionItem result;
                this.TryFindEntryItemByName<IStringCollectionItem>("CompatibleTempFeedbackTypes", out result);
                // When the item is missing, a new StringCollection named after the key is
                // returned, and this getter does not add it to the entry.
                return result ?? new StringCollection {Name = "CompatibleTempFeedbackTypes"};
            }
        }

        public IList<string> CompatibleHoldingBrakeTypes {
            get {
                IStringCollectionItem result;
                this.TryFindEntryItemByName<IStringCollectionItem>("CompatibleHoldingBrakeTypes", out result);
                return result ?? new StringCollection {Name = "CompatibleHoldingBrakeTypes"};
            }
        }

        #endregion IServoMotor

        /// <summary>
        /// Only a case-insensitive invariant match with ph to ph gives true, so a missing item or
        /// any other text, per ph included, reads as false.
        /// </summary>
        public bool IsPhaseToPhase {
            get {
                IInfoStringItem item;
                return this.TryFindEntryItemByName<IInfoStringItem>("R and L values", out item) && string.Equals(item.Value, PhaseToPhaseIdentifier, StringComparison.InvariantCultureIgnoreCase);
            }
            set {
                // Writes ph to ph or per ph through Modifier. On a change, the converted
                // StatorResistance and Ld and both gains are re-announced, since the converter
                // calls that produce them receive this motor.
                if (Modifier.AddStingItem("R and L values", string.Empty, value ? PhaseToPhaseIdentifier : PerPhaseIdentifier)) {
                    OnPropertyChanged();
                    OnPropertyChanged("StatorResistance");
                    OnPropertyChanged("Ld");
                    OnPropertyChanged("CurrentLoopKpGain");
                    OnPropertyChanged("CurrentLoopKiGain");
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// The two forms written to the R and L values item; IsPhaseToPhase matches only the second
        /// when reading.
        /// </summary>
        const string PerPhaseIdentifier = "per ph";
        const string PhaseToPhaseIdentifier = "ph to ph";

        #region Construction

        internal ServoMotor(IDatabaseEntryBuilder builder) : base(builder) {}

        #endregion Construction

        #region IDevice

        /// <summary>
        /// Both gains read Device, so both are raised once the base call has run.
        /// </summary>
        public override void SetDevice(IDevice device) {
            base.SetDevice(device);
            OnPropertyChanged("CurrentLoopKpGain");
            OnPropertyChanged("CurrentLoopKiGain");
        }

        #endregion IDevice

        #region IMotor

        /// <summary>
        /// Besides lifted == on each nullable value, the three compatibility lists are compared
        /// with ScrambledEquals. Reading CompatiblePositionFeedbackTypes on a ServoMotor adds an
        /// empty item when none exists, so this comparison can change either motor's entry.
        /// </summary>
        public override bool ParametersEqual(object other) {
            var o = other as IServoMotor;
            if (o == null)
                return false;

            return base.ParametersEqual(o) &&
                   CurrentStall == o.CurrentStall &&
                   Kt == o.Kt &&
                   Ke == o.Ke &&
                   MotorThermalTimeConstant1 == o.MotorThermalTimeConstant1 &&
                   StatorResistance == o.StatorResistance &&
                   Ld == o.Ld &&
                   TorqueNominal == o.TorqueNominal &&
                   PositionFeedbackPhaseAngle == o.PositionFeedbackPhaseAngle &&
                   CompatiblePositionFeedbackTypes.ScrambledEquals(o.CompatiblePositionFeedbackTypes) &&
                   CompatibleTemperatureFeedbackTypes.ScrambledEquals(o.CompatibleTemperatureFeedbackTypes) &&
                   CompatibleHoldingBrakeTypes.ScrambledEquals(o.CompatibleHoldingBrakeTypes);
        }

        /// <summary>
        /// Uses the same scheme as LsRpmMotor. The base comparison comes first, then -1 for a
        /// non-servo. The numeric values follow in a fixed order: one missing on this motor is
        /// skipped, and one missing only on the other gives a positive result. StatorResistance and
        /// Ld compare in converted form; the lists and IsPhaseToPhase are not compared. Example:
        /// with CurrentStall 3.2 on both, Kt 1.1 here and 0.9 there returns a positive result
        /// before Ke is read.
        /// </summary>
        public override int CompareTo(IMotor other) {
            var result = base.CompareTo(other);
            if (result != 0)
                return result;

            var servoOther = other as IServoMotor;
            if (servoOther == null)
                return -1;

            if (CurrentStall != null) {
                result = CurrentStall.Value.CompareTo(servoOther.CurrentStall);
                if (result != 0)
                    return result;
            }

            if (Kt != null) {
                result = Kt.Value.CompareTo(servoOther.Kt);
                if (result != 0)
                    return result;
            }

            if (Ke != null) {
                result = Ke.Value.CompareTo(servoOther.Ke);
                if (result != 0)
                    return result;
            }

            if (MotorThermalTimeConstant1 != null) {
                result = MotorThermalTimeConstant1.Value.CompareTo(servoOther.MotorThermalTimeConstant1);
                if (result != 0)
                    return result;
            }

            if (StatorResistance != null) {
                result = StatorResistance.Value.CompareTo(servoOther.StatorResistance);
                if (result != 0)
                    return result;
            }

            if (Ld != null) {
                result = Ld.Value.CompareTo(servoOther.Ld);
                if (result != 0)
                    return result;
            }

            if (TorqueNominal != null) {
                result = TorqueNominal.Value.CompareTo(servoOther.TorqueNominal);
                if (result != 0)
                    return result;
            }

            if (PositionFeedbackPhaseAngle != null) {
                result = PositionFeedbackPhaseAngle.Value.CompareTo(servoOther.PositionFeedbackPhaseAngle);
                if (result != 0)
                    return result;
            }

            // Reached only when every checked value tied or was skipped, so result is still 0.
            return result;
        }

        #endregion IMotor
    }
}
