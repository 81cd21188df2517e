/*
 * Holds a chosen thermistor interface type, which can be set after construction or passed to the
 * one-argument constructor.
 */
using FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Models
{
    public class ThermistorSetting
    {
        public ThermistorInterfaceType Type { get; set; }

        /// <summary>
        /// Leaves Type at the enum's default value.
        /// </summary>
        public ThermistorSetting()
        {
        }

        public ThermistorSetting(ThermistorInterfaceType thermType)
        {
            Type = thermType;
        }
    }
}
