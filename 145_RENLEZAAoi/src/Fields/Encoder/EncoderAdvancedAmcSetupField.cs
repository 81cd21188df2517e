/*
 * Internal single-member enum naming the AMC absolute mode enable.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderAdvancedAmcSetupField
    {
        AmcAbsoluteModeEnable
    }
}
