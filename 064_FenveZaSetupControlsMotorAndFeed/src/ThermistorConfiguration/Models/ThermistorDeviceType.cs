/*
 * Thermistor device types, each member given an explicit value from 0 to 5.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models
{
  public enum ThermistorDeviceType
  {
    DIN44082 = 0,

    KTY84 = 1,

    Ma0p8 = 2,

    Encoder = 3,

    PT1000 = 4,

    EncoderTemp = 5
  }
}
