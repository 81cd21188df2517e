/*
 * Motor control choices; NoSelection is -1, so InductionOpenLoop is 0 and
 * PermanentMagnetSensorless is 1.
 */
using FenveZa.GuidedSetup.Shared.Attributes;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;

namespace FenveZa.GuidedSetup.HVAC.Enums
{
  public enum MotorControlType 
  {
    NoSelection = -1,
    InductionOpenLoop,
    PermanentMagnetSensorless
  }
}
