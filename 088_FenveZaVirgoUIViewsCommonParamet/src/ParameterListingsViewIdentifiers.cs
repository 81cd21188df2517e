namespace FenveZa.Virgo.UI.Views.Common.ParameterListings
{
    /// <summary>
    /// The argument keys the parameter listings view is opened with (the project tree, the filtered
    /// menu button and the custom list commands pass these).
    /// </summary>
    public static class ParameterListingsViewIdentifiers
    {
        /// <summary>An <see cref="FenveZa.Menus.IMenu"/> to list.</summary>
        public const string MenuFilter = "MenuFilter";

        /// <summary>The number of the menu to list.</summary>
        public const string MenuNumber = "MenuNumber";

        /// <summary>The slot the menu belongs to.</summary>
        public const string SlotNumber = "SlotNumber";

        /// <summary>True to list every parameter of the drive.</summary>
        public const string AllDriveParameters = "AllDriveParameters";

        /// <summary>The custom list file (file object or path) to list.</summary>
        public const string CustomList = "CustomList";
    }
}
