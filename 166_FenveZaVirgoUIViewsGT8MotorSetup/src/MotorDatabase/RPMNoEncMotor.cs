/*
 * Keeps the ratings and sensorless motor map values of one RPM motor run without encoder, and
 * moves them to and from a Motor XML element. Read loads every value from named children of the
 * element, with nominal current from a nested Current element and the torque limits from a nested
 * Torque element. Write produces the same layout, so its output reads back into the same fields.
 * Unlike the encoder motor, only a nominal current is kept. IsEdited is set on construction and
 * cleared by Read and Write.
 */
using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    /// <summary>
    /// An RPM motor run without encoder (RFC-S sensorless): the RPM ratings plus the motor map
    /// values (resistance, inductances, current loop gains) the sensorless control needs.
    /// </summary>
    internal class RPMNoEncMotor : Motor, IRPMNoEncMotor
    {
        /// <summary>
        /// A new motor counts as edited until it is read or written. The text properties start as
        /// empty strings and IsCustom as a single space, so none of them is null before Read.
        /// </summary>
        public RPMNoEncMotor(bool readOnly)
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
        public decimal TorqueNominal { get; set; }
        public decimal TorqueMaximum { get; set; }
        public decimal PowerFactor { get; set; }
        public decimal Efficiency { get; set; }
        public decimal Inertia { get; set; }
        public decimal StatorResistance { get; set; }
        /// <summary>
        /// Held as a whole number: it is read through GetIntegerItem and written without decimals.
        /// </summary>
        public int SwitchingFrequency { get; set; }
        public decimal Ld { get; set; }
        /// <summary>
        /// Also a whole number, unlike the inductance values beside it, so a decimal in the element
        /// is read through GetIntegerItem rather than GetDecimalItem.
        /// </summary>
        public int Ke { get; set; }
        public decimal NoLoadLq { get; set; }
        public decimal LqDefinedIq { get; set; }
        public decimal LqDefinedId { get; set; }
        public decimal CurrLoopKp { get; set; }
        public decimal CurrLoopKi { get; set; }
        public int PctOverCurrTrip { get; set; }
        public int VoltHeadroom { get; set; }
        public decimal MotorThermalTimeConstant { get; set; }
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
        /// The flat values come from children of motor with the same name, and zero or an empty
        /// string is passed as the fallback. The whole-number map values (SwitchingFrequency, Ke,
        /// PctOverCurrTrip, VoltHeadroom) go through GetIntegerItem and the rest through
        /// GetDecimalItem. isCustom is stored as given, and IsEdited is cleared only after
        /// everything has been loaded.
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
            StatorResistance = GetDecimalItem("StatorResistance", motor, 0m);
            SwitchingFrequency = GetIntegerItem("SwitchingFrequency", motor, 0);
            Ld = GetDecimalItem("Ld", motor, 0m);
            Ke = GetIntegerItem("Ke", motor, 0);
            NoLoadLq = GetDecimalItem("NoLoadLq", motor, 0m);
            LqDefinedIq = GetDecimalItem("LqDefinedIq", motor, 0m);
            LqDefinedId = GetDecimalItem("LqDefinedId", motor, 0m);
            CurrLoopKp = GetDecimalItem("CurrLoopKp", motor, 0m);
            CurrLoopKi = GetDecimalItem("CurrLoopKi", motor, 0m);
            PctOverCurrTrip = GetIntegerItem("PctOverCurrTrip", motor, 0);
            VoltHeadroom = GetIntegerItem("VoltHeadroom", motor, 0);
            MotorThermalTimeConstant = GetDecimalItem("MotorThermalTimeConstant", motor, 0m);
            IEClass = GetStringItem("IEClass", motor, string.Empty);
            Model = GetStringItem("Model", motor, string.Empty);
            Series = GetStringItem("Series", motor, string.Empty);
            Length = GetStringItem("Length", motor, string.Empty);
            // Only Nominal is read under Current, so a Maximum child there is left unread. If
            // motor has no Current element, null is passed straight to GetDecimalItem; the same
            // holds for torque below.
            CurrentNominal = GetDecimalItem("Nominal", motor.Element("Current"), 0m);
            XElement torque = motor.Element("Torque");
            TorqueNominal = GetDecimalItem("Nominal", torque, 0m);
            TorqueMaximum = GetDecimalItem("Maximum", torque, 0m);
            IsCustom = isCustom;
            IsEdited = false;
        }

        /// <summary>
        /// Clears IsEdited before building the element. The ratings use the same fixed decimals as
        /// the encoder motor. StatorResistance, Ld and the three Lq values use three decimals, so
        /// 0.1234 is written as "0.123". Inertia, CurrLoopKp, CurrLoopKi and
        /// MotorThermalTimeConstant have no format and keep their decimal scale, so 12.50 stays
        /// "12.50". The Current element gets only a Nominal child.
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
                SetItem("StatorResistance", StatorResistance.ToString("N3", CultureInfo.InvariantCulture)),
                SetItem("SwitchingFrequency", SwitchingFrequency.ToString(CultureInfo.InvariantCulture)),
                SetItem("Ld", Ld.ToString("N3", CultureInfo.InvariantCulture)),
                SetItem("Ke", Ke.ToString(CultureInfo.InvariantCulture)),
                SetItem("NoLoadLq", NoLoadLq.ToString("N3", CultureInfo.InvariantCulture)),
                SetItem("LqDefinedIq", LqDefinedIq.ToString("N3", CultureInfo.InvariantCulture)),
                SetItem("LqDefinedId", LqDefinedId.ToString("N3", CultureInfo.InvariantCulture)),
                SetItem("CurrLoopKp", CurrLoopKp.ToString(CultureInfo.InvariantCulture)),
                SetItem("CurrLoopKi", CurrLoopKi.ToString(CultureInfo.InvariantCulture)),
                SetItem("PctOverCurrTrip", PctOverCurrTrip.ToString(CultureInfo.InvariantCulture)),
                SetItem("VoltHeadroom", VoltHeadroom.ToString(CultureInfo.InvariantCulture)),
                SetItem("MotorThermalTimeConstant", MotorThermalTimeConstant.ToString(CultureInfo.InvariantCulture)),
                SetItem("IEClass", IEClass),
                SetItem("Model", Model),
                SetItem("Series", Series),
                SetItem("Length", Length),
                new XElement("Current",
                    SetItem("Nominal", CurrentNominal.ToString("N3", CultureInfo.InvariantCulture))),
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

        /// <summary>
        /// The model text is what a list of motors shows for this entry.
        /// </summary>
        public override string ToString()
        {
            return Model;
        }
    }
}
