/*
 * Names the P1 and P2 auto-config select settings.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    public enum EncoderAutoConfigurationSetupField
    {
        P1AutoConfigSelect,
        P2AutoConfigSelect
    }
}
