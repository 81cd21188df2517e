namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that the compiler can emit the attributed type into the
    /// assembly the code is currently being compiled into.
    /// </summary>    
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        /// <summary>
        /// Defined locally so the compiler can use it on .NET Framework 4.8.
        /// </summary>
        public EmbeddedAttribute()
        {
        }
    }
}
