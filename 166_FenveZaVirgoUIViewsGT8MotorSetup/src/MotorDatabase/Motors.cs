/*
 * Holds the motors of one motor type, merged from a main folder and a custom folder. Read sets the
 * type, clears the list, and loads the main file's motors as read-only and then the custom file's
 * motors as writable. Each motor is built by CreateMotor for the type and filled from its Motor
 * element, and the whole list is sorted when the type has a comparison. Write saves only the
 * writable motors, in list order, to the custom folder. AddMotor and RemoveMotor change the list
 * in memory only, so the custom file changes only when Write runs afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorDatabase
{
    /// <summary>
    /// The motors of one motor type: the read-only ones of the main database file and the user's
    /// custom ones, each file "&lt;MotorType&gt;Motors.xml" (a Motors element of Motor elements) in
    /// its folder. Only the custom motors are written back.
    /// </summary>
    internal class Motors : IMotors
    {
        private readonly List<IMotor> _motorList = new List<IMotor>();

        public MotorType MotorType { get; private set; }

        public IEnumerable<IMotor> MotorList
        {
            get { return _motorList; }
        }

        public void Read(string mainPath, string customPath, MotorType motorType, decimal driveKcGain)
        {
            MotorType = motorType;
            _motorList.Clear();
            // The main file is read first and its motors are marked read-only; they get a single
            // space as their custom marker, while the custom file's motors get SR.IsCustom.
            ReadFile(Path.Combine(mainPath, FileName), true, " ", driveKcGain);
            ReadFile(Path.Combine(customPath, FileName), false, SR.IsCustom, driveKcGain);

            // Only the Asynchronous, Servo, Elevator and ElevatorNA types have a comparison. RPM
            // and RPMNoEnc motors keep file order, with the main motors before the custom ones.
            Comparison<IMotor> comparison = GetComparison(motorType);
            if (comparison != null)
            {
                _motorList.Sort(comparison);
            }
        }

        public void Write(string customPath)
        {
            Directory.CreateDirectory(customPath);
            // Read-only motors are filtered out, so entries from the main database are not copied
            // into the custom file. Save overwrites the whole file each time, and CreateDirectory
            // makes the folder on the first write.
            new XElement("Motors", _motorList.Where(m => !m.IsReadOnly).Select(m => m.Write()))
                .Save(Path.Combine(customPath, FileName));
        }

        public void AddMotor(IMotor motor)
        {
            _motorList.Add(motor);
        }

        public void RemoveMotor(IMotor motor)
        {
            _motorList.Remove(motor);
        }

        private string FileName
        {
            // Built from MotorType, so it names the right file only after Read has set the type;
            // for example, Servo gives ServoMotors.xml.
            get { return MotorType + "Motors.xml"; }
        }

        private void ReadFile(string path, bool readOnly, string isCustom, decimal driveKcGain)
        {
            // A missing file adds no motors instead of failing, so a type with no custom file yet
            // reads only its main motors.
            if (!File.Exists(path))
            {
                return;
            }

            foreach (XElement element in XElement.Load(path).Elements("Motor"))
            {
                IMotor motor = CreateMotor(MotorType, readOnly);
                // CreateMotor returns null for types it does not handle, and their Motor elements
                // are skipped.
                if (motor != null)
                {
                    motor.Read(element, isCustom, driveKcGain);
                    _motorList.Add(motor);
                }
            }
        }

        private static IMotor CreateMotor(MotorType motorType, bool readOnly)
        {
            switch (motorType)
            {
                case MotorType.Asynchronous: return new AsynchronousMotor(readOnly);
                case MotorType.Servo: return new ServoMotor(readOnly);
                case MotorType.RPM: return new RPMMotor(readOnly);
                case MotorType.RPMNoEnc: return new RPMNoEncMotor(readOnly);
                case MotorType.Elevator: return new ElevatorMotor(readOnly);
                case MotorType.ElevatorNA: return new ElevatorMotorNA(readOnly);
                default: return null;
            }
        }

        private static Comparison<IMotor> GetComparison(MotorType motorType)
        {
            switch (motorType)
            {
                case MotorType.Asynchronous: return AsynchronousMotor.Compare;
                case MotorType.Servo: return ServoMotor.Compare;
                case MotorType.Elevator: return ElevatorMotor.Compare;
                case MotorType.ElevatorNA: return ElevatorMotorNA.Compare;
                default: return null;
            }
        }
    }
}
