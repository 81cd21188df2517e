/*
 * Stores the chosen motor's type, manufacturer, model and identifier as XML under the
 * "SelectedMotor" settings key and reads it back. MotorSetting is the serialized shape, and both
 * directions share one serializer.
 */
using System.IO;
using System.Xml.Serialization;
using FenveZa.Connect.Extensions;
using FenveZa.Mechanical;

namespace FenveZa.MotorSetup.Models
{
    public class MotorSetting
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when reading.
        /// </summary>
        public MotorSetting()
        {
        }

        /// <summary>
        /// A null motor leaves the three text fields null but still records the type.
        /// </summary>
        public MotorSetting(IMechanicalDevice motor, MechanicalDeviceType motorType)
        {
            MotorType = motorType;
            Manufacturer = motor?.Manufacturer;
            Model = motor?.Model;
            Uid = motor?.UniqueIdentifier;
        }

        public MechanicalDeviceType MotorType { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Uid { get; set; }
    }

    public static class PersistentMotorSettingModel
    {
        private static XmlSerializer _serializer;
        /// <summary>
        /// Built on first use and cached in a static field.
        /// </summary>
        private static XmlSerializer Serializer => _serializer ?? (_serializer = XmlSerializer.FromTypes(new[] { typeof(MotorSetting) })[0]);

        public static void WriteSelectedMotorToSettings(ISettingsProvider settings, MotorSetting motorSetting)
        {
            using (var sw = new StringWriter())
            {
                Serializer.Serialize(sw, motorSetting);
                // With no settings provider the XML is still produced but written nowhere.
                settings?.WriteSetting("SelectedMotor", sw.ToString());
            }
        }

        public static MotorSetting ReadSelectedMotorFromSettings(ISettingsProvider settings)
        {
            var readSetting = settings?.ReadSetting<string>("SelectedMotor");
            // A missing provider or missing setting yields null.
            if (readSetting == null)
            {
                return default(MotorSetting);
            }

            using (var sr = new StringReader(readSetting))
            {
                return (MotorSetting)Serializer.Deserialize(sr);
            }
        }
    }
}
