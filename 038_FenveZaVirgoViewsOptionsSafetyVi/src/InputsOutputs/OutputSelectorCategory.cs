namespace FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs
{
    /// <summary>
    /// Values are implicit, counting up from BooleanBoundary = 0 in declaration order. Inserting or
    /// reordering members changes every later number.
    /// </summary>
    enum OutputSelectorCategory
    {
        /// <summary>
        /// Single bit checking can be applied to both active and inactive (inverted) boundaries.
        /// </summary>
        BooleanBoundary = 0,

        /// <summary>
        /// Also Single bit checking, but inactive inclusion allows for inversion of logic before going into boundary checking.
        /// </summary>
        BooleanFunction,

        /// <summary>
        /// Only Safety states employ boundary checking...
        /// </summary>
        SafeBooleanSystem,

        /// <summary>
        /// Each Status member sits directly after its base category, so their values stay adjacent.
        /// </summary>
        SafeBooleanBoundary,
        SafeBooleanBoundaryStatus,

        /// <summary>
        /// Internal safety logic default bits
        /// </summary>
        SafeBooleanFunction,
        SafeBooleanFunctionStatus,

        /// <summary>
        /// INTS only
        /// </summary>
        SafeIntegerBoundary,

        /// <summary>
        /// Internal safety logic expressions
        /// </summary>
        SafeIntegerFunction,

        /// <summary>
        /// Internal safety logic constants
        /// </summary>
        SafeIntegerConstant,
    }
}
