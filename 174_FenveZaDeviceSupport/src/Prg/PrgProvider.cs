using System;
using System.IO;

namespace FenveZa.DeviceSupport.Prg
{
    /// <summary>
    /// Provides access to program files
    /// </summary>
    public class PrgProvider
    {
        internal PrgProvider()
        {
        }

        private string Sanitisefilename(string filename)
        {
            if (!string.IsNullOrEmpty(filename) && filename.ToLower().StartsWith("prg://"))
            {
                filename = filename.ToLower().Replace("prg://", string.Empty);
                return filename.Split('#')[0];
            }

            return filename;
        }

        /// <summary>
        /// Checks for the presence of a program file.
        /// </summary>
        /// <param name="filename">The path of the program file, optionally as a "prg://" address.</param>
        /// <returns>
        ///   <c>true</c> if a program file at the location is found; otherwise, <c>false</c>.
        /// </returns>
        public bool PrgFileExists(string filename)
        {
            filename = Sanitisefilename(filename);
            return DeviceSupportProvider.PrgFileExists(DeviceSupportProvider.StandardisePath(filename));
        }

        /// <summary>
        /// Opens a program file stream.
        /// </summary>
        /// <param name="filename">The path of the program file, optionally as a "prg://" address.</param>
        /// <returns>
        /// The program file stream.
        /// </returns>
        public Stream OpenPrgFile(string filename)
        {
            filename = Sanitisefilename(filename);
            return DeviceSupportProvider.OpenPrgFile(DeviceSupportProvider.StandardisePath(filename));
        }
    }
}
