/*
 * Event data carrying a file path before and after a change; both are set in the constructor and
 * read-only.
 */
using System;

namespace FenveZa.Core.Data
{
    public class FilePathChangedEventArgs : EventArgs
    {
        public FilePathChangedEventArgs(string oldPath, string newPath)
        {
            OldPath = oldPath;
            NewPath = newPath;
        }

        public string OldPath { get; }

        public string NewPath { get; }
    }
}
