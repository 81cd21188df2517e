/*
 * Whether a pole count means pole pairs or single poles.
 */
namespace FenveZa.MotorSetup.MotorParameterMacros
{
    public enum NumberOfMotorPolesType
    {
        PolePairs,
        Poles
    }
}
