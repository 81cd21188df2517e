/*
 * Holds the single hand mode timeout setting name.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.F600
{
    public enum HandOffAutoHandModeTimeoutField
    {
        CmdqHandModeTimeout,
    }
}
