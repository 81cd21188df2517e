/*
 * Event data carrying the newly current selection provider. Its internal setter lets only this
 * assembly change it.
 */
using System;

namespace FenveZa.ActivityShell.Application.Objects
{
    public class SelectionProviderChangedEventArgs : EventArgs
    {
        public SelectionProviderChangedEventArgs(ISelectionProvider newProvider)
        {
            NewProvider = newProvider;
        }

        public ISelectionProvider NewProvider { get; internal set; }
    }
}
