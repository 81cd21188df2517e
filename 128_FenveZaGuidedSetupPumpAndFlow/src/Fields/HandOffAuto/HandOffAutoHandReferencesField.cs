/*
 * Names the hand reference fields: the reference select and preset reference 2.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto 
{
    public enum HandOffAutoHandReferencesField
    {
        CmdqHandModeRefSelect,
        PresetReference2
    }
}
