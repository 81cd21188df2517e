namespace FenveZa.GuidedSetup.Shared.Constants
{
    /// <summary>
    /// Represents the how the value of a given parameter dependent upon the pointer
    /// </summary>
    public enum ParameterRelation
    {
        /// <summary>
        /// The Static value
        /// </summary>
        StaticValue = 0,

        /// <summary>
        /// The Pointer.
        /// </summary>
        Pointer,

        /// <summary>
        /// The Clone.
        /// </summary>
        CloneValue
    }
}
