#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// This struct is used in the ToolTip field of a normal RibbonButtonControl.
    /// As a structure, it can contain a standard tooltip which appears when the control is enabled, and an additional tooltip 
    /// for when the control is disabled.
    /// </summary>
    public struct RibbonItemToolTip
    {
        #region Public Properties

        /// <summary>
        /// There are no setters, so both texts are fixed at construction. A default instance holds
        /// null in both.
        /// </summary>
        public string ToolTip
        {
            get { return _tooltip; }
        }

        public string DisabledToolTip
        {
            get { return _disabledTooltip; }
        }

        #endregion

        #region Constructors

        public RibbonItemToolTip(string tooltip, string disabledtooltip)
        {
            _tooltip = tooltip;
            _disabledTooltip = disabledtooltip;
        }

        #endregion

        #region members

        private string _tooltip;
        private string _disabledTooltip;

        #endregion
    }
}
