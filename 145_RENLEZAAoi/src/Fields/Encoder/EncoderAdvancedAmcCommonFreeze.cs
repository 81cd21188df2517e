/*
 * Names the two common freeze source settings, numbered 0 and 1.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    public enum EncoderAdvancedAmcCommonFreeze
    {
        CommonFreezeSrc1,
        CommonFreezeSrc2
    }
}
