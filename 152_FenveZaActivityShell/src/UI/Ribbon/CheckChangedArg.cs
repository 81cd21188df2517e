/*
 * Event data carrying a nullable check state that is set once at construction.
 */
using System;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public class CheckChangedArg : EventArgs
    {
        public bool? IsChecked { get; private set; }
        public CheckChangedArg(bool? isChecked)
        {
            IsChecked = isChecked;
        }
    }
}
