/*
 * Keys for the dry well, flow switch, tank level and schedule run inputs, numbered 0 to 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum MiscIndicationField
    {
        DryWellLowLevelInput,
        FlowSwitchInput,
        TankLevelHighInput,
        TimeScheduleRunInput
    }
}
