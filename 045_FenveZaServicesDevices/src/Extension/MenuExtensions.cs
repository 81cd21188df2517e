using System.Linq;
using FenveZa.Menus;

namespace FenveZa.Services.Devices.Extension
{
    /// <summary>
    /// Checks the parameter listings, block diagrams and menu buttons make before offering a menu.
    /// </summary>
    public static class MenuExtensions
    {
        /// <summary>
        /// True when the menu has no parameters.
        /// </summary>
        public static bool IsEmptyMenu(this IMenu menu)
        {
            return menu.Parameters == null || !menu.Parameters.Any();
        }

        /// <summary>
        /// True when at least one of the menu's parameters is visible to the user (see IParameter.Visible).
        /// </summary>
        public static bool IsUserVisible(this IMenu menu)
        {
            return menu.Parameters != null && menu.Parameters.Any(p => p != null && p.Visible);
        }

        /// <summary>
        /// True for menu 0 (the parameter file editor lists it only when asked to).
        /// </summary>
        public static bool IsMenuZero(this IMenu menu)
        {
            return menu.Number == 0;
        }
    }
}
