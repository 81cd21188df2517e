/*
 * Names the VLAN enable, PTP delay measurement and preferred sync master fields for Rtmoe.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum RtmoeProducerConsumerField
    {
        VlanEnable,
        PtpDelayMeasurment,
        PreferredSyncMaster
    }
}
