// Stand-in for the Windows API Code Pack shell change watcher (Microsoft.WindowsAPICodePack.Shell, not served).
// Only the members the project calls. The stand-in watches nothing, so DriveAdded/DriveRemoved are never raised.
using System;

namespace Microsoft.WindowsAPICodePack.Shell
{
    /// <summary>A shell item, known by its parsing name (a path).</summary>
    public class ShellObject
    {
        private ShellObject(string parsingName)
        {
            ParsingName = parsingName;
        }

        public string ParsingName { get; private set; }

        public static ShellObject FromParsingName(string parsingName)
        {
            return new ShellObject(parsingName);
        }
    }

    /// <summary>Details of a shell change.</summary>
    public class ShellObjectChangedEventArgs : EventArgs
    {
        public ShellObjectChangedEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>Watches a shell item for changes.</summary>
    public class ShellObjectWatcher : IDisposable
    {
        public ShellObjectWatcher(ShellObject shellObject, bool recursive)
        {
        }

        public event EventHandler<ShellObjectChangedEventArgs> DriveAdded;

        public event EventHandler<ShellObjectChangedEventArgs> DriveRemoved;

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }
}
