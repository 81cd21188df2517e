/*
 * Current ratings of a motor: only Nominal is parsed as a decimal and used for sorting, while
 * Start, NoLoad and Stall keep the raw text from the XML.
 */
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    [XmlRoot(ElementName = "Current")]
    public class MotorCurrent
    {
        [XmlElement(ElementName = "Nominal")]
        public decimal Nominal { get; set; }

        [XmlElement(ElementName = "Start")]
        public string Start { get; set; }

        [XmlElement(ElementName = "NoLoad")]
        public string NoLoad { get; set; }

        [XmlElement(ElementName = "Stall")]
        public string Stall { get; set; }
    }
}
