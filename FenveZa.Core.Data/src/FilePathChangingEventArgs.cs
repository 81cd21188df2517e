using System.ComponentModel;

namespace FenveZa.Core.Data
{
    /// <summary>
    /// Set <see cref="CancelEventArgs.Cancel"/> to stop the move.
    /// </summary>
    public class FilePathChangingEventArgs : CancelEventArgs
    {
        public FilePathChangingEventArgs(string oldPath, string newPath)
        {
            OldPath = oldPath;
            NewPath = newPath;
        }

        public string OldPath { get; }

        public string NewPath { get; }
    }
}
