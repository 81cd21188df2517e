/*
 * Servo motor record from the servo catalog, extending the shared Motor fields with Kt, Ke,
 * Lphase, Rphase and ThermalTC, each parsed as a decimal.
 */
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    [XmlRoot(ElementName = "Motor")]
    public class MotorServo : Motor
    {
        [XmlElement(ElementName = "Kt")]
        public decimal Kt { get; set; }

        [XmlElement(ElementName = "Ke")]
        public decimal Ke { get; set; }

        [XmlElement(ElementName = "Lphase")]
        public decimal Lphase { get; set; }

        [XmlElement(ElementName = "Rphase")]
        public decimal Rphase { get; set; }

        [XmlElement(ElementName = "ThermalTC")]
        public decimal ThermalTC { get; set; }
    }
}
