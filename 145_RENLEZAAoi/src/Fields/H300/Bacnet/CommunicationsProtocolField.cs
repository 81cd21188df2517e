/*
 * Names the BACnet communication settings: max master MAC address, device object identifier,
 * comms-lost timeout and action, preset reference 8, and serial address, mode and baud rate.
 */
namespace RENLEZA.Aoi.Fields.H300.Bacnet
{
    public enum CommunicationsProtocolField
    {
        MaxMasterMacAddress,
        DeviceObjectIdentifier,
        CommsLostTimeOut,
        CommsLostAction,
        PresetReference8,
        SerialAddress,
        SerialMode,
        SerialBaudRate,
    }
}
