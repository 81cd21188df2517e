/*
 * Ribbon grid control contract with settable row and column counts.
 */
#region

#endregion

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonGridControl : IRibbonControl

    {
        #region Public Properties

        int Rows { get; set; }

        int Columns { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Takes the column before the row, and the placed control is untyped.
        /// </summary>
        void Add(int Column, int Row, object Control);

        #endregion
    }
}
