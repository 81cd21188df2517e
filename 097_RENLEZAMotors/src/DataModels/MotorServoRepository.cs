/*
 * Root of the servo catalog: a Motors element whose repeated Motor children fill MotorServos.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    [XmlRoot(ElementName = "Motors")]
    public class MotorServoRepository : MotorRepositoryBase
    {
        [XmlElement(ElementName = "Motor")]
        public List<MotorServo> MotorServos { get; set; }
    }
}
