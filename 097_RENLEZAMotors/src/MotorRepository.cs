/*
 * Loads the induction and servo motor catalogs from XML files under the application base
 * directory, sorts them and keeps each list in a field for later calls. Both getters take the same
 * path: build the file path from MotorRepositorySettings, deserialize the root with
 * DeserializeXml, take its motor list and pass it to OrderMotors. A file is read at most once per
 * instance unless its load produced no list.
 */
using System;
using System.Collections.Generic;
using RENLEZA.Motors.DataModels;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace RENLEZA.Motors
{
    public class MotorRepository : IMotorRepository
    {
        public List<MotorInduction> GetInductionMotors()
        {
            // A null field means not loaded yet or no list came back last time, so the file is
            // read again then.
            if (_motorInductionRepository != null) 
                return _motorInductionRepository;

            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MotorRepositorySettings.DefaultInductionXmlPath);
            var db = DeserializeXml<MotorInductionRepository>(path);

            var motors = db?.MotorInductions;
            _motorInductionRepository = this.OrderMotors(motors);

            return _motorInductionRepository;
        }

        public List<MotorServo> GetServoMotors()
        {
            if (_motorServoRepository != null) 
                return _motorServoRepository;

            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MotorRepositorySettings.DefaultServoXmlPath);
            var db = DeserializeXml<MotorServoRepository>(path);

            var motors = db?.MotorServos;
            _motorServoRepository = this.OrderMotors(motors);

            return _motorServoRepository;
        }

        private List<T> OrderMotors<T>(List<T> motors) where T : Motor
        {
            if (motors == null)
                return null;

            // Ascending by Voltage, then Speed, then nominal current; OrderBy is stable, so motors
            // equal on all three keys keep their file order.
            var orderedList = motors
                                .OrderBy(x => x.Voltage)
                                .ThenBy(x => x.Speed)
                                .ThenBy(x => x.Current.Nominal)
                                .ToList();

            return orderedList;
        }

        private T DeserializeXml<T>(string xmlPath) where T : MotorRepositoryBase
        {
            // Every comma in the whole text is removed before parsing, so a value written as 1,500
            // reaches a decimal field as 1500; commas in text fields vanish as well.
            var document = File
                                .ReadAllText(xmlPath)
                                .Replace(",", string.Empty);

            // With DTDs prohibited and no resolver, the reader does not load external entities or
            // documents.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };

            using (var reader = new StringReader(document))
            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                var serializer = new XmlSerializer(typeof(T));
                var motors = serializer.Deserialize(xmlReader);
                // The as cast gives null rather than throwing if the result is not a T.
                return motors as T;
            }
        }

        private List<MotorInduction> _motorInductionRepository;
        private List<MotorServo> _motorServoRepository;
    }
}
