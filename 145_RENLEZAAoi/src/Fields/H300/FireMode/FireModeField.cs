/*
 * Holds the single fire mode reference setting name.
 */
namespace RENLEZA.Aoi.Fields.H300.FireMode
{
    public enum FireModeField
    {
        FireModeReference,
    }
}
