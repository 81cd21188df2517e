/*
 * Contract for a coloured group of ribbon tabs that can be added, removed, cleared and read by
 * index.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public interface IRibbonContextTabCollection : IRibbonItem
    {
        #region Public Properties

        /// <summary>
        /// Read-only here, unlike IsActive, so the implementer alone decides how visibility is
        /// derived.
        /// </summary>
        bool IsVisible { get; }

        bool IsActive { get; set; }

        Color Color { get; set; }

        IEnumerable<IRibbonTab> Tabs { get; }

        IRibbonTab this[int index] { get; }

        #endregion

        #region Public Methods

        void RemoveAll();

        void Add(IRibbonTab tab);

        void Remove(IRibbonTab tab);
        
        #endregion
    }
}
