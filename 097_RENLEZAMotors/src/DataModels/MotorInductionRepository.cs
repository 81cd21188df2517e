/*
 * Root of the induction catalog: a Motors element whose repeated Motor children fill
 * MotorInductions, next to the shared root attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    [XmlRoot(ElementName = "Motors")]
    public class MotorInductionRepository : MotorRepositoryBase
    {
        [XmlElement(ElementName = "Motor")]
        public List<MotorInduction> MotorInductions { get; set; }
    }
}
