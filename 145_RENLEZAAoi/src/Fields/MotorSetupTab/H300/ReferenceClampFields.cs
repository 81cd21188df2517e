/*
 * Names the H300 maximum and minimum reference clamp fields, whereas the F600 enum of the same
 * name pairs the maximum clamp with an offset.
 */
namespace RENLEZA.Aoi.Fields.MotorSetupTab.H300
{
    public enum ReferenceClampFields
    {
        MaxReferenceClamp,
        MinReferenceClamp
    }
}
