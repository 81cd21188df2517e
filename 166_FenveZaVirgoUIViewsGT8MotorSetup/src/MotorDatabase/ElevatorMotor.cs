/*
 * Holds elevator motor data in two forms, ElevatorMotor and ElevatorMotorNA, each read from and
 * written to a Motor XML element. In both, the constructor zeroes the values and marks the motor
 * edited. Read fills the properties by element name and clears the flag, and Write rebuilds the
 * element and clears it as well. ElevatorMotorNA adds a service brake count and a service braking
 * torque, stored under SvceBrakes and SvceBrakingTorque. In the XML, the Speed element carries
 * CarSpeed while MaxRpm carries the Speed property. Both Compare methods sort on series, frame
 * size, poles, speed, nominal current, voltage and sheave diameter.
 */
using System.Globalization;
using System.Xml.Linq;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    internal class ElevatorMotor : Motor, IElevatorMotor
    {
        /// <summary>
        /// The read-only flag is fixed here because its setter is private. IsEdited starts true, so
        /// a motor built in code counts as changed until Read or Write clears it.
        /// </summary>
        public ElevatorMotor(bool readOnly)
        {
            this.IsReadOnly = readOnly;
            this.IsEdited = true;

            // IsCustom starts as a single space rather than an empty string; Read overwrites it
            // with the caller's value.
            this.IsCustom = " ";
            this.Model = string.Empty;
            this.Series = string.Empty;
            this.FrameSize = 0;
            this.Length = string.Empty;
            this.Phase = 0;
            this.Voltage = 0;
            this.Roping = string.Empty;
            this.CabinLoad = 0;
            this.Speed = 0m;
            this.CarSpeed = 0m;
            this.SheaveDiameter = 0;
            this.UsableWidth = 0;
            this.ShaftLoad = 0;
            this.Poles = 0;
            this.TorqueNominal = 0.000m;
            this.TorqueMaximum = 0.000m;
            this.Brakes = 0;
            this.BrakingTorque = 0.0m;
            this.CurrentNominal = 0.000m;
            this.CurrentAcceleration = 0.000m;
            this.CurrentLimit = 0.000m;
            this.Power = 0.00m;
            this.Weight = 0.0m;
            this.Inertia = 0.0m;
        }

        public string Model { get; set; }
        public int Poles { get; set; }

        /// <summary>
        /// Filled from the MaxRpm element and written back to it. Compare uses it as the fourth
        /// sort key, after series, frame size and poles.
        /// </summary>
        public decimal Speed { get; set; }

        /// <summary>
        /// Filled from and written to the XML element named Speed, not MaxRpm.
        /// </summary>
        public decimal CarSpeed { get; set; }

        public string Series { get; set; }

        public string IEClass { get; set; }

        public int FrameSize { get; set; }

        public string Length { get; set; }

        public int Phase { get; set; }

        public int Voltage { get; set; }

        public decimal Frequency { get; set; }

        public decimal Power { get; set; }

        public decimal TorqueNominal { get; set; }

        public decimal TorqueMaximum { get; set; }

        public decimal CurrentNominal { get; set; }

        public decimal CurrentAcceleration { get; set; }

        public decimal CurrentLimit { get; set; }

        public string IsCustom { get; set; }

        public string Roping { get; set; }

        public int CabinLoad { get; set; }

        public int MaxCabinWeight { get; set; }

        public int SheaveDiameter { get; set; }

        public int UsableWidth { get; set; }

        public int ShaftLoad { get; set; }

        public int Brakes { get; set; }

        public decimal BrakingTorque { get; set; }

        /// <summary>
        /// Write emits this without a format, so the decimal's own scale shows in the XML: 850m is
        /// saved as "850" and 850.0m as "850.0".
        /// </summary>
        public decimal Weight { get; set; }

        public decimal Inertia { get; set; }

        public bool IsReadOnly { get; private set; }

        public bool IsEdited { get; set; }

        /// <summary>
        /// Reads each item by element name from the motor element, using zero or empty fallbacks.
        /// The torque and current values come from the nested Torque and Current children. The
        /// caller's isCustom is stored as given. IsEdited is cleared last, so a freshly loaded
        /// motor counts as unchanged.
        /// </summary>
        public void Read(XElement motor, string isCustom, decimal driveKcGain)
        {
            this.Model = GetStringItem("Model", motor, string.Empty);
            this.Series = GetStringItem("Series", motor, string.Empty);
            this.FrameSize = GetIntegerItem("FrameSize", motor, 0);
            this.Length = GetStringItem("Length", motor, string.Empty);
            this.Phase = GetIntegerItem("Phase", motor, 0);
            this.Voltage = GetIntegerItem("Voltage", motor, 0);
            this.Roping = GetStringItem("Roping", motor, string.Empty);
            this.CabinLoad = GetIntegerItem("CabinLoad", motor, 0);
            this.MaxCabinWeight = GetIntegerItem("MaxCabinWeight", motor, 0);
            // The XML Speed element goes to CarSpeed. Swapping this with the MaxRpm line below
            // would exchange car speed and motor speed in memory while Write kept the old element
            // names.
            this.CarSpeed = GetDecimalItem("Speed", motor, 0m);
            this.SheaveDiameter = GetIntegerItem("SheaveDiameter", motor, 0);
            this.UsableWidth = GetIntegerItem("UsableWidth", motor, 0);
            this.ShaftLoad = GetIntegerItem("ShaftLoad", motor, 0);
            this.Poles = GetIntegerItem("Poles", motor, 0);
            // Speed comes from MaxRpm and is read as a decimal, so a fractional value read here
            // keeps its fraction.
            this.Speed = GetDecimalItem("MaxRpm", motor, 0m);

            // Nominal appears under both Torque and Current, so each parent element is fetched
            // first and passed as the lookup scope.
            XElement torque = motor.Element("Torque");
            this.TorqueNominal = GetDecimalItem("Nominal", torque, 0.000m);
            this.TorqueMaximum = GetDecimalItem("Maximum", torque, 0.000m);

            this.Brakes = GetIntegerItem("Brakes", motor, 0);
            this.BrakingTorque = GetDecimalItem("BrakingTorque", motor, 0.0m);

            XElement current = motor.Element("Current");
            this.CurrentNominal = GetDecimalItem("Nominal", current, 0.000m);
            this.CurrentAcceleration = GetDecimalItem("Acceleration", current, 0.000m);
            this.CurrentLimit = GetDecimalItem("Limit", current, 0.000m);

            this.Power = GetDecimalItem("Power", motor, 0.00m);
            // The fallback 0.00m has two decimal places. Because Write emits Weight without a
            // format, a weight left at this fallback is saved as "0.00".
            this.Weight = GetDecimalItem("Weight", motor, 0.00m);
            this.Inertia = GetDecimalItem("Inertia", motor, 0.0m);
            this.IsCustom = isCustom;
            this.IsEdited = false;
        }

        /// <summary>
        /// The element order must match Read only by name, not by position, because every item is
        /// looked up by element name. CarSpeed is written without a format, so fractional car
        /// speeds are kept. BrakingTorque and Weight are written without a
        /// format, so they keep whatever scale the decimal holds.
        /// </summary>
        public XElement Write()
        {
            // Torque, current, power and inertia use N formats, so CurrentNominal 12.5 becomes
            // "12.500" and Inertia 0.26 becomes "0.3". MaxRpm, in contrast, is written with the
            // decimal's own scale.
            this.IsEdited = false;
            return new XElement(
                "Motor",
                SetItem("Model", this.Model),
                SetItem("Series", this.Series),
                SetItem("FrameSize", this.FrameSize.ToString(CultureInfo.InvariantCulture)),
                SetItem("Length", this.Length),
                SetItem("Phase", this.Phase.ToString(CultureInfo.InvariantCulture)),
                SetItem("Voltage", this.Voltage.ToString(CultureInfo.InvariantCulture)),
                SetItem("Roping", this.Roping),
                SetItem("CabinLoad", this.CabinLoad.ToString(CultureInfo.InvariantCulture)),
                SetItem("MaxCabinWeight", this.MaxCabinWeight.ToString(CultureInfo.InvariantCulture)),
                SetItem("Speed", this.CarSpeed.ToString(CultureInfo.InvariantCulture)),
                SetItem("SheaveDiameter", this.SheaveDiameter.ToString(CultureInfo.InvariantCulture)),
                SetItem("UsableWidth", this.UsableWidth.ToString(CultureInfo.InvariantCulture)),
                SetItem("ShaftLoad", this.ShaftLoad.ToString(CultureInfo.InvariantCulture)),
                SetItem("Poles", this.Poles.ToString(CultureInfo.InvariantCulture)),
                SetItem("MaxRpm", this.Speed.ToString(CultureInfo.InvariantCulture)),
                new XElement(
                   "Torque",
                    SetItem("Nominal", this.TorqueNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Maximum", this.TorqueMaximum.ToString("N3", CultureInfo.InvariantCulture))),
                SetItem("Brakes", this.Brakes.ToString(CultureInfo.InvariantCulture)),
                SetItem("BrakingTorque", this.BrakingTorque.ToString(CultureInfo.InvariantCulture)),
                new XElement(
                    "Current",
                    SetItem("Nominal", this.CurrentNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Acceleration", this.CurrentAcceleration.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Limit", this.CurrentLimit.ToString("N3", CultureInfo.InvariantCulture))),
                SetItem("Power", this.Power.ToString("N2", CultureInfo.InvariantCulture)),
                SetItem("Weight", this.Weight.ToString(CultureInfo.InvariantCulture)),
                SetItem("Inertia", this.Inertia.ToString("N1", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Equality is decided only by comparing GetHashCode results; a null argument gives false.
        /// </summary>
        public bool Equals(IMotor other)
        {
            return other != null && this.GetHashCode() == other.GetHashCode();
        }

        /// <summary>
        /// Returns 0 when either argument is not an IElevatorMotor, so such a pair sorts as equal.
        /// Otherwise it orders by Series through CompareStrings, then FrameSize, Poles, Speed,
        /// CurrentNominal, Voltage and SheaveDiameter, each ascending, and the first key that
        /// differs decides. For example, two motors matching on every earlier key with sheave
        /// diameters 240 and 320 give -1.
        /// </summary>
        public static int Compare(IMotor motor1, IMotor motor2)
        {
            var mot1 = motor1 as IElevatorMotor;
            var mot2 = motor2 as IElevatorMotor;
            if (mot1 == null || mot2 == null)
            {
                return 0;
            }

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

            if (mot1.SheaveDiameter > mot2.SheaveDiameter)
            {
                return 1;
            }

            if (mot1.SheaveDiameter < mot2.SheaveDiameter)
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

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    /// <summary>
    /// Carries the same data and XML layout as ElevatorMotor, plus a service brake count and
    /// braking torque. It reads MaxRpm through the integer reader.
    /// </summary>
    internal class ElevatorMotorNA : Motor, IElevatorMotorNA
    {
        /// <summary>
        /// Like ElevatorMotor, it fixes the read-only flag and starts with IsEdited true.
        /// CurrentLimit starts at 0.0m here, but Write formats it with N3, so it is saved as
        /// "0.000" either way.
        /// </summary>
        public ElevatorMotorNA(bool readOnly)
        {
            this.IsReadOnly = readOnly;
            this.IsEdited = true;

            this.IsCustom = " ";
            this.Model = string.Empty;
            this.Series = string.Empty;
            this.FrameSize = 0;
            this.Length = string.Empty;
            this.Phase = 0;
            this.Voltage = 0;
            this.Roping = string.Empty;
            this.CabinLoad = 0;
            this.Speed = 0m;
            this.CarSpeed = 0m;
            this.SheaveDiameter = 0;
            this.UsableWidth = 0;
            this.ShaftLoad = 0;
            this.Poles = 0;
            this.TorqueNominal = 0.000m;
            this.TorqueMaximum = 0.000m;
            this.Brakes = 0;
            this.BrakingTorque = 0.0m;
            // The service brake values start at zero, like the main brake values.
            this.ServiceBrakes = 0;
            this.ServiceBrakingTorque = 0.0m;
            this.CurrentNominal = 0.000m;
            this.CurrentAcceleration = 0.000m;
            this.CurrentLimit = 0.0m;
            this.Power = 0.00m;
            this.Weight = 0.0m;
            this.Inertia = 0.0m;
        }

        public string Model { get; set; }
        public int Poles { get; set; }

        public decimal Speed { get; set; }

        public decimal CarSpeed { get; set; }

        public string Series { get; set; }

        public string IEClass { get; set; }

        public int FrameSize { get; set; }

        public string Length { get; set; }

        public int Phase { get; set; }

        public int Voltage { get; set; }

        public decimal Frequency { get; set; }

        public decimal Power { get; set; }

        public decimal TorqueNominal { get; set; }

        public decimal TorqueMaximum { get; set; }

        public decimal CurrentNominal { get; set; }

        public decimal CurrentAcceleration { get; set; }

        public decimal CurrentLimit { get; set; }

        public string IsCustom { get; set; }

        public string Roping { get; set; }

        public int CabinLoad { get; set; }

        public int MaxCabinWeight { get; set; }

        public int SheaveDiameter { get; set; }

        public int UsableWidth { get; set; }

        public int ShaftLoad { get; set; }

        public int Brakes { get; set; }

        /// <summary>
        /// Stored in the XML under the element name SvceBrakes.
        /// </summary>
        public int ServiceBrakes { get; set; }

        public decimal BrakingTorque { get; set; }

        /// <summary>
        /// Stored under SvceBrakingTorque and written without a format, so 0.0m is saved as "0.0".
        /// </summary>
        public decimal ServiceBrakingTorque { get; set; }

        public decimal Weight { get; set; }

        public decimal Inertia { get; set; }

        public bool IsReadOnly { get; private set; }

        public bool IsEdited { get; set; }

        /// <summary>
        /// Follows the same lookup pattern as ElevatorMotor.Read, with two extra motor-level items
        /// for the service brakes. It likewise ends by storing isCustom and clearing IsEdited.
        /// </summary>
        public void Read(XElement motor, string isCustom, decimal driveKcGain)
        {
            this.Model = GetStringItem("Model", motor, string.Empty);
            this.Series = GetStringItem("Series", motor, string.Empty);
            this.FrameSize = GetIntegerItem("FrameSize", motor, 0);
            this.Length = GetStringItem("Length", motor, string.Empty);
            this.Phase = GetIntegerItem("Phase", motor, 0);
            this.Voltage = GetIntegerItem("Voltage", motor, 0);
            this.Roping = GetStringItem("Roping", motor, string.Empty);
            this.CabinLoad = GetIntegerItem("CabinLoad", motor, 0);
            this.MaxCabinWeight = GetIntegerItem("MaxCabinWeight", motor, 0);
            this.CarSpeed = GetDecimalItem("Speed", motor, 0m);
            this.SheaveDiameter = GetIntegerItem("SheaveDiameter", motor, 0);
            this.UsableWidth = GetIntegerItem("UsableWidth", motor, 0);
            this.ShaftLoad = GetIntegerItem("ShaftLoad", motor, 0);
            this.Poles = GetIntegerItem("Poles", motor, 0);
            // Here MaxRpm goes through the integer reader, so Speed holds a whole number after
            // Read. Write then emits it with no decimal places, so 1450 is saved as "1450".
            this.Speed = GetIntegerItem("MaxRpm", motor, 0);

            XElement torque = motor.Element("Torque");
            this.TorqueNominal = GetDecimalItem("Nominal", torque, 0.000m);
            this.TorqueMaximum = GetDecimalItem("Maximum", torque, 0.000m);

            this.Brakes = GetIntegerItem("Brakes", motor, 0);
            this.BrakingTorque = GetDecimalItem("BrakingTorque", motor, 0.0m);

            // The Svce element names are the XML keys for the service brake values. Write must use
            // the same names for a saved motor to read back.
            this.ServiceBrakes = GetIntegerItem("SvceBrakes", motor, 0);
            this.ServiceBrakingTorque = GetDecimalItem("SvceBrakingTorque", motor, 0.0m);

            XElement current = motor.Element("Current");
            this.CurrentNominal = GetDecimalItem("Nominal", current, 0.000m);
            this.CurrentAcceleration = GetDecimalItem("Acceleration", current, 0.000m);
            this.CurrentLimit = GetDecimalItem("Limit", current, 0.000m);

            this.Power = GetDecimalItem("Power", motor, 0.00m);
            this.Weight = GetDecimalItem("Weight", motor, 0.00m);
            this.Inertia = GetDecimalItem("Inertia", motor, 0.0m);
            this.IsCustom = isCustom;
            this.IsEdited = false;
        }

        /// <summary>
        /// Write clears IsEdited first. CarSpeed, BrakingTorque,
        /// ServiceBrakingTorque and Weight are written with no fixed format.
        /// </summary>
        public XElement Write()
        {
            // Adds SvceBrakes and SvceBrakingTorque as direct children of Motor, so Read finds
            // them with the same motor-level lookup it uses for Brakes.
            this.IsEdited = false;
            return new XElement(
                "Motor",
                SetItem("Model", this.Model),
                SetItem("Series", this.Series),
                SetItem("FrameSize", this.FrameSize.ToString(CultureInfo.InvariantCulture)),
                SetItem("Length", this.Length),
                SetItem("Phase", this.Phase.ToString(CultureInfo.InvariantCulture)),
                SetItem("Voltage", this.Voltage.ToString(CultureInfo.InvariantCulture)),
                SetItem("Roping", this.Roping),
                SetItem("CabinLoad", this.CabinLoad.ToString(CultureInfo.InvariantCulture)),
                SetItem("MaxCabinWeight", this.MaxCabinWeight.ToString(CultureInfo.InvariantCulture)),
                SetItem("Speed", this.CarSpeed.ToString(CultureInfo.InvariantCulture)),
                SetItem("SheaveDiameter", this.SheaveDiameter.ToString(CultureInfo.InvariantCulture)),
                SetItem("UsableWidth", this.UsableWidth.ToString(CultureInfo.InvariantCulture)),
                SetItem("ShaftLoad", this.ShaftLoad.ToString(CultureInfo.InvariantCulture)),
                SetItem("Poles", this.Poles.ToString(CultureInfo.InvariantCulture)),
                SetItem("MaxRpm", this.Speed.ToString(CultureInfo.InvariantCulture)),
                new XElement(
                   "Torque",
                    SetItem("Nominal", this.TorqueNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Maximum", this.TorqueMaximum.ToString("N3", CultureInfo.InvariantCulture))),
                SetItem("SvceBrakes", this.ServiceBrakes.ToString(CultureInfo.InvariantCulture)),
                SetItem("SvceBrakingTorque", this.ServiceBrakingTorque.ToString(CultureInfo.InvariantCulture)),
                SetItem("Brakes", this.Brakes.ToString(CultureInfo.InvariantCulture)),
                SetItem("BrakingTorque", this.BrakingTorque.ToString(CultureInfo.InvariantCulture)),
                new XElement(
                    "Current",
                    SetItem("Nominal", this.CurrentNominal.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Acceleration", this.CurrentAcceleration.ToString("N3", CultureInfo.InvariantCulture)),
                    SetItem("Limit", this.CurrentLimit.ToString("N3", CultureInfo.InvariantCulture))),
                SetItem("Power", this.Power.ToString("N2", CultureInfo.InvariantCulture)),
                SetItem("Weight", this.Weight.ToString(CultureInfo.InvariantCulture)),
                SetItem("Inertia", this.Inertia.ToString("N1", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Equality is decided only by comparing GetHashCode results; a null argument gives false.
        /// </summary>
        public bool Equals(IMotor other)
        {
            return other != null && this.GetHashCode() == other.GetHashCode();
        }

        /// <summary>
        /// Casts to IElevatorMotor, so the null check and every key below work on IElevatorMotor
        /// members. An argument that is not an IElevatorMotor makes the result 0. The service brake
        /// values play no part in the order. Otherwise the keys and their order match
        /// ElevatorMotor.Compare: Series, FrameSize, Poles, Speed, CurrentNominal, Voltage, then
        /// SheaveDiameter.
        /// </summary>
        public static int Compare(IMotor motor1, IMotor motor2)
        {
            var mot1 = motor1 as IElevatorMotor;
            var mot2 = motor2 as IElevatorMotor;
            if (mot1 == null || mot2 == null)
            {
                return 0;
            }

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

            if (mot1.SheaveDiameter > mot2.SheaveDiameter)
            {
                return 1;
            }

            if (mot1.SheaveDiameter < mot2.SheaveDiameter)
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
