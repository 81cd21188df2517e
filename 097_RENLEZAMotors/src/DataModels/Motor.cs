/*
 * Base record shared by induction and servo motors, binding each property to the XML child element
 * of the same name when XmlSerializer reads a catalog.
 */
using System.Xml.Serialization;

namespace RENLEZA.Motors.DataModels
{
    public class Motor
    {
        [XmlElement(ElementName = "Voltage")]
        public int Voltage { get; set; }

        [XmlElement(ElementName = "Poles")]
        public decimal Poles { get; set; }

        [XmlElement(ElementName = "Power")]
        public decimal Power { get; set; }

        [XmlElement(ElementName = "Speed")]
        public decimal Speed { get; set; }

        /// <summary>
        /// Model, Series, Length and FrameSize stay as raw text, so no number parsing is applied to
        /// them.
        /// </summary>
        [XmlElement(ElementName = "Model")]
        public string Model { get; set; }

        [XmlElement(ElementName = "Series")]
        public string Series { get; set; }

        [XmlElement(ElementName = "Length")]
        public string Length { get; set; }

        [XmlElement(ElementName = "FrameSize")]
        public string FrameSize { get; set; }

        /// <summary>
        /// Nominal current from this object is the third sort key after Voltage and Speed when
        /// MotorRepository orders motors.
        /// </summary>
        [XmlElement(ElementName = "Current")]
        public MotorCurrent Current { get; set; }

        [XmlElement(ElementName = "Torque")]
        public MotorTorque Torque { get; set; }
    }
}
