namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// An enumeration of the possible menu types from a KD385's perspective
    /// </summary>
    internal enum MenuType
    {
        /// <summary>
        /// A standard (i.e., Core or Derivative array) menu
        /// </summary>
        Standard = 0,

        /// <summary>
        /// An option module (Option Slot Setup or Advanced Option Setup) menu
        /// </summary>
        Option = 1,

        /// <summary>
        /// A custom menu as created in a UD70
        /// </summary>
        Custom = 2,
    }
}
