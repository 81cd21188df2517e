/*
 * Exports through MEF, under IViewHostInfo and its own type, a host description with a fixed id
 * that accepts only views implementing IDeviceView.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.HostInfo
{
    [Export(typeof(IViewHostInfo))]
    [Export]
    internal class DriveViewHostInfo : VisualStructure, IViewHostInfo
    {
        public string HostId => "Virgo.UI.Hosts.DriveViewHost";

        public bool IsValidForView(IView view)
        {
            // A null view, or one with no ViewInfo, throws instead of returning false.
            if (view?.ViewInfo == null)
            {
                throw new ArgumentNullException();
            }

            return view is IDeviceView;
        }
    }
}
