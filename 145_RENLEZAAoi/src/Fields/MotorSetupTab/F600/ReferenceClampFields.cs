/*
 * Names the F600 motor-setup fields for the maximum reference clamp and the reference offset.
 */
namespace RENLEZA.Aoi.Fields.MotorSetupTab.F600
{
    public enum ReferenceClampFields
    {
        MaxReferenceClamp,
        ReferenceOffset
    }
}
