/*
 * Holds the single S100 jog reference field.
 */
namespace RENLEZA.Aoi.Fields.S100.Control
{
    public enum JogReferenceField
    {
        JogReference
    }
}
