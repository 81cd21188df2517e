/*
 * Carries one IViewInfo as event data, built the same way as the view event argument.
 */
using FenveZa.ActivityShell.Contracts.UI;
using System;

namespace FenveZa.Services.UI.Views
{
    public class ViewInfoEventArgs : EventArgs
    {
        public IViewInfo ViewInfo { get; private set; }
        public ViewInfoEventArgs(IViewInfo ViewInfo)
        {
            // Nothing checks for null here, so a null info reaches handlers unchanged.
            this.ViewInfo = ViewInfo;
        }
    }
}
