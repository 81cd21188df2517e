/*
 * Internal enum naming the P1 and unprefixed device type settings.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderViewEncoderTypeField
    {
        P1DeviceType,
        DeviceType
    }
}
