/*
 * Carries one IView as event data, set by the constructor and read-only to callers.
 */
using FenveZa.ActivityShell.Contracts.UI;
using System;

namespace FenveZa.Services.UI.Views
{
    public class ViewEventArgs : EventArgs
    {
        public IView View { get; private set; }
        public ViewEventArgs(IView View)
        {
            this.View = View;
        }
    }
}
