using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Menus;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.VisualStructures
{
    /// <summary>
    /// A filter list entry that lists one menu; its data item is a <see cref="SimpleParameterFilter"/>.
    /// </summary>
    public sealed class MenuFilterVisualStructure : VisualStructure
    {
        public MenuFilterVisualStructure(IMenu menu)
        {
            ID = menu.Name;
            DataObject = new SimpleParameterFilter(menu.Number);
            ToolTip = menu.ToolTip;
            Text = string.Format(SR.MenuNodeFormat, menu.Identifier, menu.Caption);
        }
    }
}
