/*
 * Tries to open a registry subkey, reporting failure through the result rather than an exception.
 */
using Microsoft.Win32;

namespace SerialLatencySetter.Extensions;

public static class RegKeyExtensions
{
    public static bool TryOpenSubKey(this RegistryKey key, string keyName, bool writable, out RegistryKey subKey)
    {
        subKey = null;

        if (key != null)
            try
            {
                subKey = key.OpenSubKey(keyName, writable);
                // True only means OpenSubKey did not throw; subKey can still be null when the
                // subkey is absent.
                return true;
            }
            catch
            {
            }

        return false;
    }
}
