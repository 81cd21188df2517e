/*
 * Names the F1 freeze trigger source, mode and position source settings.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    public enum EncoderAdvancedAmcFreezeF1
    {
        F1FreezeTriggerSrc,
        F1FreezeMode,
        F1FreezePositionSrc
    }
}
