#pragma warning disable

namespace System.Runtime.CompilerServices
{
    /// Some Nullable attributes are emitted by the C# compiler even if Nullable checks are disabled in the compilation. Need to define them anyway

    /// <summary>
    /// Indicates that the specified method requires the ability to validate compliance with nullable reference types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// Gets a <see cref="P:System.Runtime.CompilerServices.NullableAttribute.NullableFlags" /> value that identifies the compilation mode of a member.
        /// </summary>
        public readonly byte[] NullableFlags;

        /// <summary>
        /// A single flag, wrapped in an array of one element.
        /// </summary>
        public NullableAttribute(byte e)
        {
            NullableFlags = new byte[]
            {
                e
            };
        }
        /// <summary>
        /// One flag per part of a type, in the order the compiler writes them.
        /// </summary>
        public NullableAttribute(byte[] e) => NullableFlags = e;
    }

    /// <summary>
    /// Indicates that the specified method requires the ability to validate compliance with nullable reference types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Gets a value that specifies the default nullable flag for the current scope.
        /// </summary>
        public readonly byte Flag;
        /// <summary>
        /// The default nullable flag for members in this scope.
        /// </summary>
        public NullableContextAttribute(byte e) => Flag = e; 
    }

    /// <summary>
    /// Reserved for use by a compiler for tracking metadata.
    /// This attribute should not be used by developers in source code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// The ref safety rules version recorded by the compiler for the module.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int e) => Version = e;
    }
}

#pragma warning restore
