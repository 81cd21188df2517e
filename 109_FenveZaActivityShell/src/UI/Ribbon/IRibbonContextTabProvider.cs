#region

using System;

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    /// <summary>
    /// Something providing a IRibbonContextTabCollection, and can inform clients when this has changed
    /// </summary>
    public interface IRibbonContextTabProvider
    {
        #region Public Properties

        IRibbonContextTabCollection ContextTab { get; }    

        #endregion

        #region Public Events

        /// <summary>
        /// The event carries no data, so listeners must read ContextTab again.
        /// </summary>
        event EventHandler ContentChanged;

        #endregion
    }
}
