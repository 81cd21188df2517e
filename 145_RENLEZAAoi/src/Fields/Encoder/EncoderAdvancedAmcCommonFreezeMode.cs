/*
 * Holds the single common freeze mode setting name.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    public enum EncoderAdvancedAmcCommonFreezeMode
    {
        CommonFreezeMode
    }
}
