/*
 * Elevator thermistor input choices, numbered 0 to 2 explicitly.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models
{
  public enum ElevatorThermistorInput
  {
    None = 0,

    P1 = 1,

    Analog = 2
  }
}
