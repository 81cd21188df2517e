namespace FenveZa.Parameters
{
    /// <summary>
    /// Defines the type of parameter file
    /// </summary>
    public enum ParameterFileType
    {
        /// <summary>
        /// Full
        /// </summary>
        Full,

        /// <summary>
        /// Macro parameter set
        /// </summary>
        Macro,

        /// <summary>
        /// Difference from default parameter set
        /// </summary>
        DifferenceFromDefault,

        /// <summary>
        /// Definition
        /// </summary>
        /// <remarks>
        /// Only used within the class
        /// </remarks>
        Definition,

        /// <summary>
        /// Set to 100 so that adding new file types after Definition does not collide with this
        /// marker.
        /// </summary>
        NotSpecified = 100
    }

}
