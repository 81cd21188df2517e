using System;

// ReSharper disable once CheckNamespace
namespace FenveZa.ExtendedMotorDatabase.Annotations
{
#pragma warning disable SA1602 // Enum items must be documented
    /// <summary>
    /// Specify what is considered to be the usage
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is the same value as Itself, 1, so without Members only the marked entity counts
        /// as used.
        /// </summary>
        Default = Itself,
        Itself = 1,

        /// <summary>Members of entity marked with attribute are considered used</summary>
        /// <example><code>
        /// [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)] class Foo {
        ///   public void ImplicitlyUsed() { }
        ///  }        
        /// </code></example>
        Members = 2,

        /// <summary>Entity marked with attribute and all its members considered used</summary>
        WithMembers = Itself | Members,
    }
#pragma warning restore SA1602 // Enum items must be documented
}
