using Microsoft.Win32;
using NLog;
using System;
using System.Diagnostics;
using FenveZa.UICommon.WPFCustomControls.MessageBox;
using FenveZa.Common.WPFUserControls.Strings;

namespace FenveZa.Common.WPFUserControls
{
    /// <summary>
    /// Finds the LatencyTimer for a COM port under FTDIBUS in HKLM and starts an elevated helper to
    /// set it to 1 ms.
    /// </summary>
    public static class SerialLatencyHelper
    {
        /// <summary>
        /// The logger for this class
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Checks if the user's serial latency is too high for our serial protocol. 
        /// </summary>
        /// <param name="comPortText">The Realm COM port, e.g. "5".</param>
        /// <returns>Is the serial latency valid?</returns>
        public static bool IsSerialLatencyValid(string comPortText)
        {
            bool contactCSG = true;

            RegistryKey ftdiBus = Registry.LocalMachine?.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\FTDIBUS");
            if (ftdiBus != null)
            {
                string portName = "COM" + comPortText;
                int ctBestValue = 1; // ms
                // Only a latency above 1 ms fails; a port not found reads -1 and counts as valid,
                // as does a missing FTDIBUS key.
                if (NamedKeyValue(ftdiBus, portName) > ctBestValue)
                {
                    contactCSG = false;
                }
            }
            return contactCSG;
        }

        /// <summary>
        /// Launch the serial latency helper app to set the latency of the comPort to 1ms. Requires admin privileges.
        /// </summary>
        /// <param name="comPortText">The Realm COM port, e.g. "5".</param>
        /// <returns>Did the process succeed?</returns>
        public static bool SetLatencyTo1Ms(string comPortText)
        {
            try
            {
                Log.Info($"Starting a new process as admin to run the serial latency setter application.");

                string exePath = System.IO.Path.Combine(
                    System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dependencies"),
                    "SerialLatencySetter.exe");

                ProcessStartInfo startInfo = new ProcessStartInfo()
                {
                    FileName = exePath,
                    Arguments = comPortText,
                    Verb = "runas",    // Runs as admin (UAC prompt)
                    UseShellExecute = true
                    ,
                    CreateNoWindow = true 
                };

                Process process = new Process()
                {
                    StartInfo = startInfo
                };

                process.Start();

                // Waits at most 3 s, including the time the user spends on the UAC prompt; if the
                // process has not exited, reading ExitCode throws and the catch returns false.
                process.WaitForExit(3000);

                if (process.ExitCode == 0)
                {
                    // Re-reads the registry so success means the value actually changed, not just
                    // that the helper exited with 0.
                    if (SerialLatencyHelper.IsSerialLatencyValid(comPortText))
                    {
                        Log.Info("Serial COM port latency has been successfully set to 1ms.");
                        MessageBox.Show(
                        string.Format(SR.ComPortLatencySetTo1msText, comPortText),
                        SR.SerialLatencySetterCaption);
                        return true;
                    }
                    else
                    {
                        Log.Warn("The latency setting process completed successfully but the value has not changed, the user may need to reboot their PC.");
                        MessageBox.Show(SR.SerialLatencySetNeedsReboot, SR.SerialLatencySetterCaption);
                        return false;
                    }
                }
                else
                {
                    Log.Error("Latency setting process failed.");
                    MessageBox.Show(SR.SerialLatencySetFailed, SR.SerialLatencySetterCaption);
                    return false;
                }
            }
            catch
            {
                // Every failure, including a declined prompt or a missing executable, returns
                // false silently.
                return false;
            }
        }

        /// <summary>
        /// Recursive method to move down through the Registry tree until the task is done.
        /// </summary>
        private static int NamedKeyValue(RegistryKey key, string portName)
        {
            int value = -1;
            try
            {
                string[] subKeyStrings = key?.GetSubKeyNames();
                // A key with no subkeys is treated as a leaf that may hold PortName and
                // LatencyTimer; a null key also lands here and throws, which the catch turns into
                // -1.
                if (subKeyStrings == null || subKeyStrings.Length == 0)
                {
                    if (ReadNamedKeyString(key, "PortName") == portName)
                    {
                        value = ReadNamedKeyValue(key, "LatencyTimer");
                    }
                    return value;
                }
                else
                {

                    foreach (string subKeyString in subKeyStrings)
                    {
                        // Depth-first search; the first subtree returning a non-negative latency
                        // wins and later siblings are not read.
                        value = NamedKeyValue(key?.OpenSubKey(subKeyString), portName);
                        if (value >= 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Any registry or cast failure in this subtree counts as not found, so the search
                // goes on with the next sibling.
                value = -1;
            }
            return value;
        }

        /// <summary>
        /// The value in the current Registry item.
        /// </summary>
        private static int ReadNamedKeyValue(RegistryKey key, string name)
        {
            int value = -1;
            // Throws InvalidCastException if LatencyTimer is stored as anything other than a
            // DWORD; the caller's catch absorbs it.
            value = (int)key.GetValue(name, value);
            return value;
        }

        /// <summary>
        /// The value string in the current Registry item.
        /// </summary>
        private static string ReadNamedKeyString(RegistryKey key, string name)
        {
            string value = "";
            value = (string)key.GetValue(name, value);
            return value;
        }

    }
}
