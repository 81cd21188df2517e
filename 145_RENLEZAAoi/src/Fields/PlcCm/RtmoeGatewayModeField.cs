/*
 * Holds the single Rtmoe gateway mode field.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum RtmoeGatewayModeField
    {
        GatewayMode
    }
}
