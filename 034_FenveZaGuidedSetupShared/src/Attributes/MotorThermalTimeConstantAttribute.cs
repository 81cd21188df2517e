using System;

namespace FenveZa.GuidedSetup.Shared.Attributes
{
    /// <summary>
    /// Which motor thermal time constant a field's parameter is.
    /// </summary>
    public enum MotorThermalConstantType
    {
        ThermalTimeConstant1
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MotorThermalTimeConstantAttribute : Attribute
    {
        public MotorThermalTimeConstantAttribute(MotorThermalConstantType type)
        {
            Type = type;
        }

        public MotorThermalConstantType Type { get; }
    }
}
