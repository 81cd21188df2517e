/*
 * Event data holding a nullable check state, so a handler can tell true, false and null apart.
 */
#region Using Directives

using System;

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public class CheckChangedArg : EventArgs
    {
        #region Public Properties

        /// <summary>
        /// The private setter means only the constructor assigns it, so the value stays fixed for
        /// each event raised.
        /// </summary>
        public bool? IsChecked { get; private set; }
        #endregion

        #region Constructors

        public CheckChangedArg(bool? isChecked)
        {
            IsChecked = isChecked;
        }
        #endregion
    }
}
