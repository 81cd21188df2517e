/*
 * Lists the two user unit fields, unit select and decimal places.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Settings.UserUnit
{
    public enum UserUnitField
    {
        CmdqPidUnitSelect,
        CmdqPidUnitDecimalPlaces
    }
}
