using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Comms.Tests
{
    /// <summary>
    /// The comms server stand-in posts its notifications to a WinForms window, so on Linux an Xvfb display
    /// is started when there is none (the drive stand-in's tests of every part use this); a watcher stops it once this process ends.
    /// </summary>
    internal static class XDisplay
    {
        public static void Ensure()
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;
            int pid = Process.GetCurrentProcess().Id;
            string display = ":" + (90 + pid % 400);
            string script = "Xvfb " + display + " -nolisten tcp 2>/dev/null & x=$!; while kill -0 " + pid + " 2>/dev/null; do sleep 1; done; kill $x";
            Process.Start(new ProcessStartInfo("sh", "-c '" + script + "'") { UseShellExecute = false });
            Environment.SetEnvironmentVariable("DISPLAY", display);
            for (int i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++)
                Thread.Sleep(100);
        }
    }
}
