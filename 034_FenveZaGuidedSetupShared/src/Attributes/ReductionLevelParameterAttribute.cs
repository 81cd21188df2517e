/*
 * Marks an enum or enum member as a reduction level parameter and records how its value is
 * expressed and whether it is in user units.
 */
using System;

namespace FenveZa.GuidedSetup.Shared.Attributes
{
    /// <summary>
    /// How a reduction level parameter's value is expressed.
    /// </summary>
    public enum ReductionLevelParameterType
    {
        Percentage
    }

    /// <summary>
    /// Field as a target allows the attribute on individual enum members as well as on whole enums.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field)]
    public sealed class ReductionLevelParameterAttribute : Attribute
    {
        public ReductionLevelParameterAttribute(ReductionLevelParameterType type, bool isUserUnit)
        {
            Type = type;
            IsUserUnit = isUserUnit;
        }

        public ReductionLevelParameterType Type { get; }
        public bool IsUserUnit { get; }
    }
}
