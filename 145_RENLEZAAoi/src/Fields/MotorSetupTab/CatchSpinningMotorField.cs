// ReSharper disable once CheckNamespace

namespace RENLEZA.Aoi.Fields.MotorSetupTab
{
    /// <summary>
    /// Member names are matched to drive parameter names, so renaming one breaks its lookup.
    /// </summary>
    public enum CatchSpinningMotorField
    {
        CatchASpinningMotor,
    }
}
