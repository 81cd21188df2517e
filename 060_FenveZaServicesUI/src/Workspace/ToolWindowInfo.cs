/*
 * One entry of the ToolWindows listing: identifier, display name, image, and loaded and open
 * flags.
 */
using System;

namespace FenveZa.Services.UI.Workspace
{
    public struct ToolWindowInfo
    {
        public string Identifier;
        public string DisplayName;
        public Uri Image;
        public bool IsLoaded;
        public bool IsOpen;
    }
}
