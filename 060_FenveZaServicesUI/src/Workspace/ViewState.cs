/*
 * Declares a two-value view state enum marked obsolete, so any use raises a compiler warning.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    [Obsolete("These states are no longer set.")]
    public enum ViewState
    {
        Normal,
        Floating
    }
}
