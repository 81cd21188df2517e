/*
 * Names the hand mode reference select and preset reference 2.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.F600
{
    public enum HandOffAutoHandReferencesField
    {
        CmdqHandModeRefSelect,
        PresetReference2,
    }
}
