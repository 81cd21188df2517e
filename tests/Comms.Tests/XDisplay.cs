using System;
using System.Diagnostics;

namespace Comms.Tests
{
    /// <summary>
    /// The comms server stand-in posts its notifications to a WinForms window, so on Linux each test host that uses it
    /// starts an Xvfb display of its own (the drive stand-in's tests of every part use this). Xvfb picks a free display
    /// number; a watcher stops it once this process ends. An X server resets when its last client leaves and refuses
    /// the clients that connect meanwhile: with a reset, the check below (a client that leaves) made about one start in
    /// fifty refuse WinForms ("could not open display"), and the comms server, whose window thread then died, waited for
    /// its window for ever. So the display never resets.
    /// </summary>
    internal static class XDisplay
    {
        private static readonly object Lock = new object();
        private static bool _started;

        /// <summary>Returns once the display is set, also to a test that asks while another test's call starts it.</summary>
        public static void Ensure()
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return;
            lock (Lock)
            {
                if (_started)
                    return;
                _started = true;
                int pid = Process.GetCurrentProcess().Id;
                string script = "Xvfb -displayfd 1 -nolisten tcp -noreset 2>/dev/null & x=$!; exec >/dev/null; while kill -0 " + pid + " 2>/dev/null; do sleep 1; done; kill $x";
                var shell = Process.Start(new ProcessStartInfo("sh", "-c '" + script + "'") { UseShellExecute = false, RedirectStandardOutput = true });
                string number = shell.StandardOutput.ReadLine();
                if (!string.IsNullOrWhiteSpace(number) && Opens(":" + number.Trim()))
                    Environment.SetEnvironmentVariable("DISPLAY", ":" + number.Trim());
            }
        }

        // The display is taken only once a client can open it (tried for up to five seconds); otherwise the host keeps
        // the display it was started with.
        private static bool Opens(string name)
        {
            for (int i = 0; i < 50; i++)
            {
                IntPtr display = XOpenDisplay(name);
                if (display != IntPtr.Zero)
                {
                    XCloseDisplay(display);
                    return true;
                }
                System.Threading.Thread.Sleep(100);
            }
            return false;
        }

        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(string name);

        [System.Runtime.InteropServices.DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);
    }
}
