/*
 * Names the F2 freeze trigger source, mode and position source settings.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    public enum EncoderAdvancedAmcFreezeF2
    {
        F2FreezeTriggerSrc,
        F2FreezeMode,
        F2FreezePositionSrc
    }
}
