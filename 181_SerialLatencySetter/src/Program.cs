/*
 * Console tool that turns its first argument into a COM port name and searches the FTDIBUS
 * registry tree for the device key whose PortName matches. When it finds one, it writes a
 * LatencyTimer DWORD of 1 to that key. Main calls SetLatencyTo1Ms, which opens the root and starts
 * a recursive depth-first search. The process exits with 0 on success and 1 on any failure.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using NLog;
using SerialLatencySetter.Extensions;

namespace SerialLatencySetter;

internal class ComPortLatencySetter
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    private static void Main(string[] args)
    {
        try
        {
            Log.Info("Attempting to set the registry value for the users COM port latency.");
            // If args is empty, First throws, which leads to the catch block and exit code 1.
            if (SetLatencyTo1Ms(args.First()))
            {
                Log.Info(" Registry value for COM port latency was set to 1ms but still needs to be verified.");
                Environment.Exit(0);
            }

            Log.Error(
                "Unable to set the COM port latency due to either not finding the registry key / COM port or due to not having the correct permissions.");
            Environment.Exit(1);
        }
        catch
        {
            Log.Error("Failed to set the COM port latency.");
            Environment.Exit(1);
        }
    }

    private static bool SetLatencyTo1Ms(string comPortText)
    {
        var ftdiKey = Registry.LocalMachine
            ?.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\FTDIBUS", true);
        const int latencyTime1Ms = 1;
        // For example, an argument of "5" becomes "COM5", matched exactly against PortName.
        var comPortName = "COM" + comPortText;

        if (ftdiKey != null)
        {
            var key = FindKeyForComPortName(ftdiKey, comPortName);
            key?.SetValue("LatencyTimer", latencyTime1Ms, RegistryValueKind.DWord);
            return key != null;
        }

        Log.Error("Could not find FTDI bus key when attempting to set COM port latency.");

        return false;
    }

    /// <summary>
    /// Only keys with no subkeys are compared. Each subkey is opened writable so that the key
    /// returned can take SetValue. The first match found depth-first wins.
    /// </summary>
    private static RegistryKey FindKeyForComPortName(RegistryKey key, string comPortName)
    {
        var sawInaccessiblesubKey = false;
        var subKeyNames = key?.GetSubKeyNames();

        // A null key also lands here, and ReadNamedKeyString then throws on key.GetValue.
        if (subKeyNames == null || subKeyNames.Length == 0)
            return ReadNamedKeyString(key, "PortName") == comPortName ? key : null;

        foreach (var subKeyName in subKeyNames)
            // This subkey might not be accessible via default permissions, so always wrap it in a try/catch statement.
            if (key.TryOpenSubKey(subKeyName, true, out var openSubKey))
            {
                var foundKey = FindKeyForComPortName(openSubKey, comPortName);
                if (foundKey != null) return foundKey;
            }
            else
            {
                // A failed open is only recorded for a warning. The search goes on with the
                // remaining subkeys.
                if (key != null) sawInaccessiblesubKey = true;
            }

        if (sawInaccessiblesubKey) Log.Warn("One or more subkeys were inaccessible");

        Log.Error("Could not find the COM port by the name of '" + comPortName +
                  "' when attempting to set the latency.");

        return null;
    }

    private static string ReadNamedKeyString(RegistryKey key, string name)
    {
        var stringValue = "";
        // A missing value yields the empty default. A non-string value makes the cast throw, which
        // Main catches.
        stringValue = (string)key.GetValue(name, stringValue);
        return stringValue;
    }
}
