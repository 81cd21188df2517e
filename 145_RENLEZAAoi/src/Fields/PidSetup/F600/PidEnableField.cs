/*
 * Holds the single F600 PID 1 enable field.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidEnableField
    {
        Pid1Enable
    }
}
