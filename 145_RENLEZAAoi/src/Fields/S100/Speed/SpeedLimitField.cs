/*
 * Names the S100 minimum and maximum reference clamp fields.
 */
namespace RENLEZA.Aoi.Fields.S100.Speed
{
    public enum SpeedLimitField
    {
        MinReferenceClamp,
        MaxReferenceClamp
    }
}
