/*
 * Names the S100 acceleration and deceleration rate 1 fields.
 */
namespace RENLEZA.Aoi.Fields.S100.Speed
{
    public enum AccelerationField
    {
        AccelRate1,
        DecelRate1
    }
}
