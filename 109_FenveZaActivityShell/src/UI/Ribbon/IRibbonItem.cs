#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonItem
    {

        #region Public Properties


        /// <summary>
        /// Both members are settable, so any ribbon item can be relabelled after creation.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// ToolTip is either a 'string', or a RibbonItemToolTip
        /// </summary>
        object ToolTip { get; set; }

        #endregion

    }
}
