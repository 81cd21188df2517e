/*
 * Keeps the ratings of one RPM motor and moves them to and from a Motor XML element. Read fills
 * every property from named child elements, and takes current and torque from the nested Current
 * and Torque elements. Write builds an element of the same shape with invariant-culture text, so a
 * written element reads back into the same fields. IsEdited is set by construction and cleared by
 * both Read and Write, and ToString shows the Model text.
 */
using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    /// <summary>
    /// An RPM (permanent magnet, with encoder) motor of the motor database, read from and written
    /// to a Motor element as the other motor types are.
    /// </summary>
    internal class RPMMotor : Motor, IRPMMotor
    {
        /// <summary>
        /// A new motor counts as edited until it is read or written. The text properties start as
        /// empty strings and IsCustom as a single space, so none of them is null before Read.
        /// </summary>
        public RPMMotor(bool readOnly)
        {
            IsReadOnly = readOnly;
            IsEdited = true;
            IsCustom = " ";
            Model = string.Empty;
            Series = string.Empty;
            Length = string.Empty;
            IEClass = string.Empty;
        }

        public int Phase { get; set; }
        public int Voltage { get; set; }
        public int Poles { get; set; }
        public int FrameSize { get; set; }
        public decimal Speed { get; set; }
        public decimal Frequency { get; set; }
        public decimal Power { get; set; }
        public decimal CurrentNominal { get; set; }
        public decimal CurrentMaximum { get; set; }
        public decimal TorqueNominal { get; set; }
        public decimal TorqueMaximum { get; set; }
        public decimal PowerFactor { get; set; }
        public decimal Efficiency { get; set; }
        public decimal Inertia { get; set; }
        public string IEClass { get; set; }
        public string Model { get; set; }
        public string Series { get; set; }
        public string Length { get; set; }
        public string IsCustom { get; set; }
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        public bool IsEdited { get; set; }

        /// <summary>
        /// Each value comes from a child of motor with the same name, and zero or an empty string
        /// is passed as the fallback. The nominal and maximum values come from children of the
        /// nested Current and Torque elements, so a flat Nominal child of motor is not read.
        /// isCustom is stored as given, and IsEdited is cleared last, once every property has been
        /// loaded.
        /// </summary>
        public void Read(XElement motor, string isCustom, decimal driveKcGain)
        {
            Phase = GetIntegerItem("Phase", motor, 0);
            Voltage = GetIntegerItem("Voltage", motor, 0);
            Poles = GetIntegerItem("Poles", motor, 0);
            FrameSize = GetIntegerItem("FrameSize", motor, 0);
            Speed = GetDecimalItem("Speed", motor, 0m);
            Frequency = GetDecimalItem("Frequency", motor, 0m);
            Power = GetDecimalItem("Power", motor, 0m);
            PowerFactor = GetDecimalItem("PowerFactor", motor, 0m);
            Efficiency = GetDecimalItem("Efficiency", motor, 0m);
            Inertia = GetDecimalItem("Inertia", motor, 0m);
            IEClass = GetStringItem("IEClass", motor, string.Empty);
            Model = GetStringItem("Model", motor, string.Empty);
            Series = GetStringItem("Series", motor, string.Empty);
            Length = GetStringItem("Length", motor, string.Empty);
            // When motor has no Current element this is null, and it is passed as it is to
            // GetDecimalItem; the same holds for torque below.
            XElement current = motor.Element("Current");
            CurrentNominal = GetDecimalItem("Nominal", current, 0m);
            CurrentMaximum = GetDecimalItem("Maximum", current, 0m);
            XElement torque = motor.Element("Torque");
            TorqueNominal = GetDecimalItem("Nominal", torque, 0m);
            TorqueMaximum = GetDecimalItem("Maximum", torque, 0m);
            IsCustom = isCustom;
            IsEdited = false;
        }

        /// <summary>
        /// Clears IsEdited before building the element. Each number uses the invariant culture with
        /// its own fixed decimals: Frequency 50 gives "50.0", Power 7.5 gives "7.50", PowerFactor
        /// 0.85 gives "0.850", and Speed 950.6 rounds to "951". Inertia has no format, so it keeps
        /// its full decimal scale.
        /// </summary>
        public XElement Write()
        {
            IsEdited = false;
            return new XElement("Motor",
                SetItem("Phase", Phase.ToString(CultureInfo.InvariantCulture)),
                SetItem("Voltage", Voltage.ToString(CultureInfo.InvariantCulture)),
                SetItem("Poles", Poles.ToString(CultureInfo.InvariantCulture)),
                SetItem("FrameSize", FrameSize.ToString(CultureInfo.InvariantCulture)),
                SetItem("Speed", Speed.ToString("N0", CultureInfo.InvariantCulture)),
                SetItem("Frequency", Frequency.ToString("N1", CultureInfo.InvariantCulture)),
                SetItem("Power", Power.ToString("N2", CultureInfo.InvariantCulture)),
                SetItem("PowerFactor", PowerFactor.ToString("N3", CultureInfo.InvariantCulture)),
                SetItem("Efficiency", Efficiency.ToString("N1", CultureInfo.InvariantCulture)),
                SetItem("Inertia", Inertia.ToString(CultureInfo.InvariantCulture)),
                SetItem("IEClass", IEClass),
                SetItem("Model", Model),
                SetItem("Series", Series),
                SetItem("Length", Length),
                new XElement("Current",
                    SetItem("Nominal", CurrentNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Maximum", CurrentMaximum.ToString("N3", CultureInfo.InvariantCulture))),
                new XElement("Torque",
                    SetItem("Nominal", TorqueNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Maximum", TorqueMaximum.ToString("N3", CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Two motors are equal when their hash codes match; null is never equal.
        /// </summary>
        public bool Equals(IMotor other)
        {
            return other != null && GetHashCode() == other.GetHashCode();
        }

        public override string ToString()
        {
            return Model;
        }
    }
}
