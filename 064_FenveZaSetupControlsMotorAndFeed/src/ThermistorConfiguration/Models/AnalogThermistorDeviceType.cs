/*
 * Analog thermistor device types numbered 0 to 9, with the _2W members placed after the others.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models
{
  public enum AnalogThermistorDeviceType
  {
    DIN44082 = 0,

    KTY84 = 1,
    PT100 = 2,
    PT1000 = 3,
    PT2000 = 4,
    Ma2p0 = 5,
    PT100_2W = 6,
    PT1000_2W = 7,
    PT2000_2W = 8,
    Ma2p0_2W = 9
  }
}
