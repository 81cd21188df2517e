using System;

// ReSharper disable once CheckNamespace
namespace FenveZa.ExtendedMotorDatabase.Annotations
{
#pragma warning disable SA1602 // Enum items must be documented
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>Method does not use or modify content of the collection.</summary>
        None = 0,

        /// <summary>Method only reads content of the collection but does not modify it.</summary>
        Read = 1,

        /// <summary>Method can change content of the collection but does not add new items.</summary>
        ModifyExistingContent = 2,

        /// <summary>Method can change content of the collection and add new items.</summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    /// This enum has no Flags attribute, so its values are single choices and are not meant to be
    /// combined.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>Indicates that the marked parameter should be evaluated to true</summary>
        IS_TRUE = 0,

        /// <summary>Indicates that the marked parameter should be evaluated to false</summary>
        IS_FALSE = 1,

        /// <summary>Indicates that the marked parameter should be evaluated to null value</summary>
        IS_NULL = 2,

        /// <summary>Indicates that the marked parameter should be evaluated to not null value</summary>
        IS_NOT_NULL = 3,
    }
#pragma warning restore SA1602 // Enum items must be documented
}
