// Stand-in for the Windows API Code Pack shell change watcher (Microsoft.WindowsAPICodePack.Shell, not served).
// Only the members the project calls. Drives are found by polling the machine's drive list once a second while started.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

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

    /// <summary>Watches a shell item for changes; here, drives that come and go.</summary>
    public class ShellObjectWatcher : IDisposable
    {
        private readonly object _lock = new object();
        private Timer _timer;
        private readonly SynchronizationContext _context;
        private HashSet<string> _drives;

        /// <summary>The events are raised on the creating thread's synchronization context (a window's thread) when it has one.</summary>
        public ShellObjectWatcher(ShellObject shellObject, bool recursive)
        {
            _context = SynchronizationContext.Current;
        }

        public event EventHandler<ShellObjectChangedEventArgs> DriveAdded;

        public event EventHandler<ShellObjectChangedEventArgs> DriveRemoved;

        public void Start()
        {
            lock (_lock)
            {
                if (_timer != null) return;
                _drives = Drives();
                _timer = new Timer(_ => Poll(), null, 1000, 1000);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private static HashSet<string> Drives() => new HashSet<string>(DriveInfo.GetDrives().Select(d => d.Name));

        private void Poll()
        {
            HashSet<string> before, now = Drives();
            lock (_lock)
            {
                if (_timer == null) return;
                before = _drives;
                _drives = now;
            }
            foreach (string drive in now.Except(before)) Raise(DriveAdded, drive);
            foreach (string drive in before.Except(now)) Raise(DriveRemoved, drive);
        }

        private void Raise(EventHandler<ShellObjectChangedEventArgs> handler, string drive)
        {
            if (_context != null) _context.Post(_ => handler?.Invoke(this, new ShellObjectChangedEventArgs(drive)), null);
            else handler?.Invoke(this, new ShellObjectChangedEventArgs(drive));
        }
    }
}
