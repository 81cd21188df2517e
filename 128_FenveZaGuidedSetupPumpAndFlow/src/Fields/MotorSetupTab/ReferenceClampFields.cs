/*
 * Names the maximum reference clamp and reference offset motor setup fields.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MotorSetupTab
{
    public enum ReferenceClampFields
    {
        MaxReferenceClamp,
        ReferenceOffset
    }
}
