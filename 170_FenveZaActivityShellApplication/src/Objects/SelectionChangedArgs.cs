/*
 * Event data naming the selection provider whose selection changed. The private setter fixes it at
 * construction.
 */
using System;

namespace FenveZa.ActivityShell.Application.Objects
{
    public class SelectionChangedArgs : EventArgs
    {
        public SelectionChangedArgs(ISelectionProvider sourceProvider)
        {
            this.Provider = sourceProvider;
        }

        public ISelectionProvider Provider { get; private set; }
    }
}
