/*
 * Torque ratings of a motor, with both Nominal and Start kept as raw element text.
 */
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    [XmlRoot(ElementName = "Torque")]
    public class MotorTorque
    {
        [XmlElement(ElementName = "Nominal")]
        public string Nominal { get; set; }

        [XmlElement(ElementName = "Start")]
        public string Start { get; set; }
    }
}
