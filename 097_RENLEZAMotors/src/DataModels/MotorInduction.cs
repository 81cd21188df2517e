/*
 * Induction motor record, read from each Motor element of the induction catalog, adding phase,
 * frequency, power factor and efficiency to the shared Motor fields.
 */
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    [XmlRoot(ElementName = "Motor")]
    public class MotorInduction : Motor
    {
        [XmlElement(ElementName = "Phase")]
        public string Phase { get; set; }

        [XmlElement(ElementName = "Frequency")]
        public decimal Frequency { get; set; }

        [XmlElement(ElementName = "PowerFactor")]
        public decimal PowerFactor { get; set; }

        [XmlElement(ElementName = "Efficiency")]
        public string Efficiency { get; set; }
    }
}
