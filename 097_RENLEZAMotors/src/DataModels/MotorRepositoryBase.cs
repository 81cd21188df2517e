/*
 * Shared root for both catalogs, reading Created, Version and MotorType as attributes of Motors;
 * MotorRepository only deserializes types derived from it.
 */
using System;
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    public class MotorRepositoryBase
    {
        [XmlAttribute(AttributeName = "Created")]
        public string Created { get; set; }

        [XmlAttribute(AttributeName = "Version")]
        public string Version { get; set; }

        [XmlAttribute(AttributeName = "MotorType")]
        public string MotorType { get; set; }
    }
}
