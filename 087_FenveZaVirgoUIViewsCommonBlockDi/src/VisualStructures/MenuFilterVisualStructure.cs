using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Menus;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Strings;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.VisualStructures
{
    /// <summary>
    /// Provides all needed information to apply a menu filter to a block diagram (VSRef item).
    /// The contained data item is a <see cref="SimpleParameterFilter"/>.
    /// </summary>
    public sealed class MenuFilterVisualStructure : VisualStructure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuFilterVisualStructure"/> class.
        /// </summary>
        /// <param name="menu">The menu.</param>
        public MenuFilterVisualStructure(IMenu menu)
        {
            // The ID comes from the menu name, but the filter data item is built from the menu
            // number only. The text combines the identifier and caption using the
            // SR.MenuNodeFormat pattern.
            ID = menu.Name;
            DataObject = new SimpleParameterFilter(menu.Number);
            ToolTip = menu.ToolTip;
            Text = string.Format(SR.MenuNodeFormat, menu.Identifier, menu.Caption);
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/MenuFilter.png");
        }
    }
}
