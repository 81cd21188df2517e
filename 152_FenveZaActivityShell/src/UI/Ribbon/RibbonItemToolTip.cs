/*
 * An immutable pair of tooltip texts, one for the enabled state and one for the disabled state.
 * Both are set only by the constructor, and a default instance holds null for both.
 */
namespace FenveZa.ActivityShell.UI.Ribbon
{
    //Same interface for a tooltip as UICommand
    public struct RibbonItemToolTip
    {
        private string _tooltip;
        private string _disabledTooltip;

        public string ToolTip
        {
            get { return _tooltip; }
        }
        public string DisabledToolTip
        {
            get { return _disabledTooltip; }
        }

        public RibbonItemToolTip(string tooltip, string disabledtooltip)
        {
            _tooltip = tooltip;
            _disabledTooltip = disabledtooltip;
        }
    }
}
