using System;

// ReSharper disable once CheckNamespace
namespace FenveZa.ExtendedMotorDatabase.Annotations
{
#pragma warning disable SA1602 // Enum items must be documented
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines the three flags below it and excludes
        /// InstantiatedNoFixedConstructorSignature.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>
        /// The values are separate bits so they can be combined with bitwise OR.
        /// </summary>
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Indicates implicit instantiation of a type without a fixed constructor signature.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }
#pragma warning restore SA1602 // Enum items must be documented
}
