/*
 * A ribbon split button with minimum height and width and a large image. Initialise gives it a
 * device, a collection of category names and a label, and HasItems reports whether it has any
 * items.
 */
using System.Collections.Generic;
using System.Windows.Media;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.UI.Ribbon
{
    public interface IRibbonDeviceViewSplitButton : IRibbonItem
    {
        #region Properties

        double MinHeight { get; set; }

        double MinWidth { get; set; }

        bool HasItems { get; }

        ImageSource ImageSourceLarge { get; set; }

        #endregion

        void Initialise(IDevice device, ICollection<string> categories, string label);
    }
}
