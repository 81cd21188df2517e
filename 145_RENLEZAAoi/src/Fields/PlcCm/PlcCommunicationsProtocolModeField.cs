/*
 * Holds the single PLC communications protocol mode select field.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum PlcCommunicationsProtocolModeField
    {
        ProtocolModeSelect,
    }
}
