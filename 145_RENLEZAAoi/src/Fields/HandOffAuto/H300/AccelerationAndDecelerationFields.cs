/*
 * Names the acceleration and deceleration rate fields for the H300 hand-off-auto setup.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.H300
{
    public enum AccelerationAndDecelerationFields
    {
        AccelRate1,
        DecelRate1
    }
}
