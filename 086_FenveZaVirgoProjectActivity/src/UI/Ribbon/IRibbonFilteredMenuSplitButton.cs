/*
 * A ribbon split button with a minimum size and HasItems. It is initialised for a device either as
 * a parameter listing or as a block diagram, each taking an optional int list that defaults to
 * null.
 */
using System.Collections.Generic;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.UI.Ribbon
{
    public interface IRibbonFilteredMenuSplitButton : IRibbonItem
    {
        #region Properties

        double MinHeight { get; set; }

        double MinWidth { get; set; }

        bool HasItems { get; }

        #endregion

        void InitialiseAsParameterListing(IDevice device, IEnumerable<int> list = null);

        void InitialiseAsBlockDiagram(IDevice device, IEnumerable<int> list = null);
    }
}
