using System;
using FenveZa.ActivityShell.Commands;

namespace FenveZa.ActivityShell.UI.Commands.Utils
{
    /// <summary>
    /// The image a ribbon control shows for a command.
    /// </summary>
    public static class CommandImageService
    {
        /// <summary>
        /// The command's image, or null when the command has none.
        /// </summary>
        public static Uri GetCommandImageUri(Command command)
        {
            return command.HasImage ? command.ImageUri : null;
        }
    }
}
