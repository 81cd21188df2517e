/*
 * Holds the nameplate data of one asynchronous motor and converts it to and from a Motor XML
 * element. A new instance starts with zeroed numbers, empty text and IsEdited set. Read fills the
 * data properties from child elements, taking the Current and Torque values from nested elements.
 * Write rebuilds the same shape using invariant-culture number formats. Both Read and Write clear
 * IsEdited, so the flag stays set only on a motor that was created but not yet loaded or saved.
 */
using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    internal class AsynchronousMotor : Motor, IAsynchronousMotor
    {
        /// <summary>
        /// The read-only flag can only be fixed here, because its setter is private. IsEdited
        /// starts true, so a motor built in code counts as changed until Read or Write clears it.
        /// </summary>
        public AsynchronousMotor(bool readOnly)
        {
            this.IsReadOnly = readOnly;
            this.IsEdited = true;

            // IsCustom starts as a single space rather than an empty string; Read replaces it with
            // whatever the caller passes.
            this.IsCustom = " ";
            this.Model = string.Empty;
            this.Series = string.Empty;
            this.Length = string.Empty;
            this.Voltage = 0;
            this.Phase = 0;
            this.Frequency = 0;
            this.Poles = 0;
            this.Speed = 0;
            this.FrameSize = 0;
            // Write formats every decimal of this type with a fixed N format, so the scale of
            // these zero literals never reaches the XML.
            this.PowerFactor = 0.000m;
            this.Efficiency = 0.0m;
            this.Power = 0.00m;
            this.CurrentNominal = 0.000m;
            this.CurrentStart = 0.000m;
            this.CurrentNoLoad = 0.000m;
            this.TorqueNominal = 0.000m;
            this.TorqueStart = 0.000m;
        }

        public int Phase { get; set; }

        public int Voltage { get; set; }

        public int Poles { get; set; }

        public int FrameSize { get; set; }

        public decimal Speed { get; set; }

        public decimal Frequency { get; set; }

        public decimal Power { get; set; }

        public decimal CurrentNominal { get; set; }

        public decimal CurrentStart { get; set; }

        public decimal CurrentNoLoad { get; set; }

        public decimal TorqueNominal { get; set; }

        public decimal TorqueStart { get; set; }

        public decimal PowerFactor { get; set; }

        public decimal Efficiency { get; set; }

        public string Model { get; set; }

        public string Series { get; set; }

        public string Length { get; set; }

        public string IsCustom { get; set; }

        public bool IsReadOnly { get; private set; }

        public bool IsEdited { get; set; }

        /// <summary>
        /// Looks up each value by element name through the base-class readers, using the fallback
        /// given for each. The Current and Torque values come from nested elements. The caller's
        /// isCustom is stored as given. The method ends by clearing IsEdited, so a freshly loaded
        /// motor counts as unchanged.
        /// </summary>
        public void Read(XElement motor, string isCustom, decimal driveKcGain)
        {
            this.Voltage = GetIntegerItem("Voltage", motor, 0);
            this.Phase = GetIntegerItem("Phase", motor, 0);
            this.Poles = GetIntegerItem("Poles", motor, 0);
            this.Speed = GetDecimalItem("Speed", motor, 0m);
            this.FrameSize = GetIntegerItem("FrameSize", motor, 0);
            this.Frequency = GetDecimalItem("Frequency", motor, 0.0m);
            this.PowerFactor = GetDecimalItem("PowerFactor", motor, 0.000m);
            this.Efficiency = GetDecimalItem("Efficiency", motor, 0.0m);
            this.Power = GetDecimalItem("Power", motor, 0.00m);

            this.Model = GetStringItem("Model", motor, string.Empty);
            this.Series = GetStringItem("Series", motor, string.Empty);
            this.Length = GetStringItem("Length", motor, string.Empty);

            // Nominal and Start appear under both Current and Torque, so the parent element is
            // fetched first and passed as the lookup scope; this keeps the two sets apart.
            XElement current = motor.Element("Current");
            this.CurrentNominal = GetDecimalItem("Nominal", current, 0.000m);
            this.CurrentStart = GetDecimalItem("Start", current, 0.000m);
            this.CurrentNoLoad = GetDecimalItem("NoLoad", current, 0.000m);

            XElement torque = motor.Element("Torque");
            this.TorqueNominal = GetDecimalItem("Nominal", torque, 0.000m);
            this.TorqueStart = GetDecimalItem("Start", torque, 0.000m);

            this.IsCustom = isCustom;
            this.IsEdited = false;
        }

        /// <summary>
        /// IsEdited is cleared as soon as the element is produced. The invariant culture keeps the
        /// text independent of the user's locale. The N formats fix the decimal places and add
        /// group separators: Power 1234.5 becomes "1,234.50", Speed 1450.6 becomes "1,451" and
        /// PowerFactor 0.85 becomes "0.850".
        /// </summary>
        public XElement Write()
        {
            this.IsEdited = false;
            return new XElement("Motor",
                SetItem("Phase", this.Phase.ToString(CultureInfo.InvariantCulture)),
                SetItem("Voltage", this.Voltage.ToString(CultureInfo.InvariantCulture)),
                SetItem("Poles", this.Poles.ToString(CultureInfo.InvariantCulture)),
                SetItem("Power", this.Power.ToString("N2", CultureInfo.InvariantCulture)),
                SetItem("Speed", this.Speed.ToString("N0", CultureInfo.InvariantCulture)),
                SetItem("Frequency", this.Frequency.ToString("N1", CultureInfo.InvariantCulture)),
                SetItem("PowerFactor", this.PowerFactor.ToString("N3", CultureInfo.InvariantCulture)),
                SetItem("Efficiency", this.Efficiency.ToString("N1", CultureInfo.InvariantCulture)),
                SetItem("FrameSize", this.FrameSize.ToString(CultureInfo.InvariantCulture)),
                SetItem("Model", this.Model),
                SetItem("Series", this.Series),
                SetItem("Length", this.Length),
                new XElement("Current",
                    SetItem("Nominal", this.CurrentNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Start", this.CurrentStart.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("NoLoad", this.CurrentNoLoad.ToString("N3", CultureInfo.InvariantCulture))),
                new XElement("Torque",
                    SetItem("Nominal", this.TorqueNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Start", this.TorqueStart.ToString("N3", CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Equality is decided only by comparing GetHashCode results, so it holds exactly when the
        /// two hash codes agree; a null argument gives false.
        /// </summary>
        public bool Equals(IMotor other)
        {
            return other != null && this.GetHashCode() == other.GetHashCode();
        }

        /// <summary>
        /// Orders by Series through CompareStrings, then FrameSize, Poles, Speed, CurrentNominal,
        /// Voltage and Frequency, each ascending. The first key that differs decides, and 0 means
        /// all seven match. For example, two motors in the same series with frame sizes 90 and 100
        /// give -1 without looking at poles. The as casts yield null for any other motor type, and
        /// reading Series from null throws, so both arguments must implement IAsynchronousMotor.
        /// </summary>
        public static int Compare(IMotor motor1, IMotor motor2)
        {
            var mot1 = motor1 as IAsynchronousMotor;
            var mot2 = motor2 as IAsynchronousMotor;
            int compareStr = CompareStrings(mot1.Series, mot2.Series);
            if (compareStr != 0)
            {
                return compareStr;
            }

            if (mot1.FrameSize > mot2.FrameSize)
            {
                return 1;
            }

            if (mot1.FrameSize < mot2.FrameSize)
            {
                return -1;
            }

            if (mot1.Poles > mot2.Poles)
            {
                return 1;
            }

            if (mot1.Poles < mot2.Poles)
            {
                return -1;
            }

            if (mot1.Speed > mot2.Speed)
            {
                return 1;
            }

            if (mot1.Speed < mot2.Speed)
            {
                return -1;
            }

            if (mot1.CurrentNominal > mot2.CurrentNominal)
            {
                return 1;
            }

            if (mot1.CurrentNominal < mot2.CurrentNominal)
            {
                return -1;
            }

            if (mot1.Voltage > mot2.Voltage)
            {
                return 1;
            }

            if (mot1.Voltage < mot2.Voltage)
            {
                return -1;
            }

            if (mot1.Frequency > mot2.Frequency)
            {
                return 1;
            }

            if (mot1.Frequency < mot2.Frequency)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// A motor is shown by its model text, which stays empty on a new motor until Read or an
        /// assignment sets it.
        /// </summary>
        public override string ToString()
        {
            return this.Model;
        }
    }
}
