/*
 * Auto-mode reference sources; with no explicit values, they run from 0 to 3 in declared order.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;

namespace FenveZa.GuidedSetup.HVAC.Enums
{
  public enum AutoModeReferenceType 
  {
    AnalogReference,
    FixedReference,
    ClosedLoopPID,
    BACnet,
  }
}
