/*
 * Holds the single S100 reference configuration field.
 */
namespace RENLEZA.Aoi.Fields.S100.Control
{
    public enum ReferenceConfigurationField
    {
        ReferenceConfiguration
    }
}
