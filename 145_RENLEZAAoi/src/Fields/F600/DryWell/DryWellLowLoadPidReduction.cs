/*
 * Holds the single dry well low-load PID reduction setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.DryWell
{
    public enum DryWellLowLoadPidReduction
    {
        CmdqDryWellLowLoadPidReduction,
    }
}
