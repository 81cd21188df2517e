using System;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Bits combine: ValueAndOverriddenStrings (0x3) is exactly Value (0x1) plus OverriddenStrings
    /// (0x2), so test each flag with a bitwise AND, not with equality.
    /// </summary>
    [Flags]
    public enum ParameterSerialisationOptions
    {
        /// <summary>
        /// Only the parameter value is serialised, as a string.
        /// </summary>
        Value = 0x1,
        /// <summary>
        /// The parameter value and the overridden strings containing information about what the value means.
        /// </summary>
        ValueAndOverriddenStrings = 0x3,
        /// <summary>
        /// Only the overridden information about what the value means.
        /// </summary>
        OverriddenStrings = 0x2,
        /// <summary>
        /// A full serialisation of the parameter definition as well as the value.
        /// </summary>
        Definition = 0x4,
        /// <summary>
        /// A full serialisation of the parameter definition as well as the value, but only for parameters that can be customised
        /// in the device's user menu.
        /// </summary>
        DefinitionsForUserCustomisedMenus = 0x8,
        /// <summary>
        /// A full serialisation of the default parameter definition in the current language as well as the value.
        /// </summary>
        DisplayValue = 0x10
    }
}
