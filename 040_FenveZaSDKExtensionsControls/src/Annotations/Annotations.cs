/*
 * Enum types describing assertion conditions, collection access kinds, and implicit-use kinds and
 * targets. The three types marked [Flags] let their members combine bitwise.
 */
namespace FenveZa.SDK.Extensions.Controls.Annotations
{
    using System;

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// 6 is 2 | 4, so it includes the ModifyExistingContent bit but not Read.
        /// </summary>
        UpdatedContent = 6
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// 1 | 2 | 4 = 7, which leaves out InstantiatedNoFixedConstructorSignature (8).
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default and Itself share the value 1, so they compare equal.
        /// </summary>
        Default = 1,

        Itself = 1,

        Members = 2,

        WithMembers = Itself | Members
    }
}
