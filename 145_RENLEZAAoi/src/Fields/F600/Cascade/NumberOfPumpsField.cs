/*
 * Holds the single number-of-pumps setting name for cascade.
 */
namespace RENLEZA.Aoi.Fields.F600.Cascade
{
    public enum NumberOfPumpsField
    {
        CmdqNumberOfPumps,
    }
}
