namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// An enumeration of the possible string types that a keypad can display for a particular page.
    /// </summary>
    public enum StringType
    {
        /// <summary>
        /// An unknown string type.  This value exists so that we can have a distinct default value from others.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// A parameter name string.
        /// </summary>
        ParameterName = 1,

        /// <summary>
        /// A menu name string.
        /// </summary>
        MenuName = 2,

        /// <summary>
        /// A mnemonic string.
        /// </summary>
        Mnemonic = 3,

        /// <summary>
        /// A unit (symbol or tooltip) string.
        /// </summary>
        Unit = 4,

        /// <summary>
        /// A caption the user gives a parameter for the keypad (checked by the drive views' caption editor).
        /// </summary>
        Caption = 5,
    }
}
