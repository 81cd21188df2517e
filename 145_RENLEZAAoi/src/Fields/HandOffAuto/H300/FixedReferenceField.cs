/*
 * Holds the single preset reference field for the H300 fixed reference.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.H300
{
    public enum FixedReferenceField
    {
        PresetReference1
    }
}
