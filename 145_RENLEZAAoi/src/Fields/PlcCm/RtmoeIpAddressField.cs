/*
 * Holds the single Rtmoe IP address field.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum RtmoeIpAddressField
    {
        IpAddress
    }
}
