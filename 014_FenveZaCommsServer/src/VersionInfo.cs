using System;
using System.Reflection;
using FenteVio;
using System.Runtime.InteropServices;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// The CSV LSI .NET dll version information.
    /// </summary>
    public static class VersionInfo
    {
        /// <summary>
        /// The ECMPLayerVerison property is the version of this assembly.
        /// </summary>
        public static Version ECMPLayerVerison => Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// The CommsServerVersion property is the version of the CtComms COM object.
        /// </summary>
        public static Version CommsServerVersion
        {
            get
            {
                try
                {
					// Creating the object fails if the component is not registered, and the catch
					// below turns that into version 0.0.0.
					var type = Marshal.GetTypeFromCLSID(new Guid("657A0C21-A7E7-402A-B75D-E4C02E44622F"));
                    var ComObject = (CTComms)Activator.CreateInstance(type);
                    int verInt = ComObject.GetVersion();

                    // Ei: 5.1.0 encodes to: 0x00050100
                    return new Version((verInt >> 16) & 0xff,
                        (verInt >> 8) & 0xff,
                        verInt & 0xff);
                }
                catch
                {
                    // A 0.0.0 result means the version could not be read, not that an actual 0.0.0
                    // is installed.
                    return new Version(0, 0, 0);
                }
            }
        }
    }
}
