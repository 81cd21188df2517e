namespace System.Runtime.CompilerServices
{
    /// <summary>
    ///     Allows obtaining the name of the calling member on frameworks that lack this attribute.
    /// </summary>
    internal sealed class CallerMemberNameAttribute : Attribute
    {
    }
}
