namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties
{
    /// <summary>
    /// Enumerates the possible types for values used in the safety console.
    /// <para>
    /// Note: All parameters (i.e. constants) and operators (i.e. system inputs and outputs),
    /// must be derived from the following row types:
    /// <see cref="Parameters.Values.IPropertyValue{TValue}"/>
    /// </para>
    /// </summary>
    public enum SafeType
    {
        /// <summary>
        /// Unknown is 0, so an uninitialised type reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Boolean (Safe)
        /// </summary>
        SafeBool,

        /// <summary>
        /// Integer (Safe)
        /// </summary>
        SafeInt,

        /// <summary>
        /// Boolean (Standard)
        /// </summary>
        Bool,

        /// <summary>
        /// Integer (Standard)
        /// </summary>
        Int,

        /// <summary>
        /// Enum is the only member that is neither a Safe nor a Standard variant.
        /// </summary>
        Enum,
    }
}
