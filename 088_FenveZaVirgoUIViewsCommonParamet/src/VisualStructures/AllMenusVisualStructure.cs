using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.VisualStructures
{
    /// <summary>
    /// The filter list entry that lists the parameters of every menu.
    /// </summary>
    public sealed class AllMenusVisualStructure : VisualStructure
    {
        public AllMenusVisualStructure()
        {
            DataObject = new SimpleParameterFilter(-1);
            ToolTip = SR.AllParametersNodeTooltip;
            Text = SR.AllParametersNodeHeader;
        }
    }
}
