namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties
{
    /// <summary>
    /// Enumerates the possible use cases for safety parameters.
    ///
    /// <example><see cref="SafetyViews.Parameters.Operations.OperationArgument"/>
    ///          - <c>Primary</c>, <c>Secondary</c>, <c>Tertiary</c>.</example>
    /// <example><see cref="SafetyViews.Parameters.Operations.Boundaries.BoundaryLimit"/>
    ///          - <c>Upper</c>, <c>Lower</c>.</example>
    /// </summary>
    public enum SafeParameterUse
    {
        /// <summary>
        /// Primary, Secondary and Tertiary have the reverse of their declared order numerically, so
        /// Primary is the largest of the three.
        /// </summary>
        None = 0,
        Tertiary,
        Secondary,
        Primary,
        Attribute,
        /// <summary>
        /// Attribute and Underridable sit between the argument roles and the limit roles.
        /// </summary>
        Underridable,

        /// <summary>
        /// Some parameters (e.g. INTI) may be designated upper or lower limit
        /// </summary>
        Lower,
        /// <summary>
        /// Upper follows Lower. Both are used only for parameters designated as limits.
        /// </summary>
        Upper,
    }
}
