/*
 * Holds the single manual clean input setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.Cleaning
{
    public enum ManualCleanIoField
    {
        CmdqCleanManualInput,
    }
}
