namespace FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces
{
    /// <summary>
    /// Defines the type of freeze inputs on the Sc modules.
    /// </summary>
    /// <remarks>
    /// This enum is non-localisable.
    /// </remarks>
    internal enum FreezeInputType
    {
        /// <summary>
        /// Freeze Input 1.
        /// </summary>
        Freeze1,

        /// <summary>
        /// Freeze Input 2.
        /// </summary>
        Freeze2
    }
}
