/*
 * Records a motor's type, manufacturer, model, unique identifier and nameplate text, taking the
 * middle three from a mechanical device when given one.
 */
using FenveZa.Mechanical;
using FenveZa.Setup.Controls.MotorAndFeedback.Helpers;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    public class MotorSetting
    {
        public MechanicalDeviceType MotorType { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string Uid { get; set; }

        public string NamePlate { get; set; }

        /// <summary>
        /// Only the nameplate decides validity, so a setting with manufacturer and model but an
        /// empty nameplate is invalid.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(NamePlate);

        public MotorSetting() { }

        /// <summary>
        /// A null motor leaves Manufacturer, Model and Uid null, while type and nameplate are still
        /// set.
        /// </summary>
        public MotorSetting(string namePlate, IMechanicalDevice motor, MechanicalDeviceType motorType)
        {
            MotorType = motorType;
            Manufacturer = motor?.Manufacturer;
            Model = motor?.Model;
            Uid = motor?.UniqueIdentifier;
            NamePlate = namePlate;
        }
    }
}
