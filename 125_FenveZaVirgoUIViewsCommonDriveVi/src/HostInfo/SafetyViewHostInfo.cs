/*
 * Exports through MEF a host description with a fixed id. IsValidForView throws when the view or
 * its ViewInfo is null, and otherwise returns false for every view.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.HostInfo
{
    [Export(typeof(IViewHostInfo))]
    [Export]
    internal class SafetyViewHostInfo : VisualStructure, IViewHostInfo
    {
        public string HostId => "Virgo.UI.Hosts.SafetyViewHost";

        public bool IsValidForView(IView view)
        {
            if (view?.ViewInfo == null)
            {
                throw new ArgumentNullException();
            }

            return false;
        }
    }
}
