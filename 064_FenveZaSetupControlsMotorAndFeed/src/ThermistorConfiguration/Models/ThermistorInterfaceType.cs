/*
 * Thermistor interface types, numbered 0 to 3 explicitly.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models
{
  public enum ThermistorInterfaceType
  {
    None = 0,

    P1 = 1,

    Analog = 2,

    Digital = 3
  }
}
