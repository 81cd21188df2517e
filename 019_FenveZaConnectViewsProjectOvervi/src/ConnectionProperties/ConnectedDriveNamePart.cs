using System;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    /// <summary>
    /// Handle to a part of the drive's name that's stored on the connected device.
    /// </summary>
    /// <remarks>
    /// The drive name can be up to 16 characters long, spread across four parameters, each 
    /// holding four characters.  Each character is held as an ASCII code.
    /// </remarks>
    internal class ConnectedDriveNamePart : SimpleMonitoredProperty
    {
        public ConnectedDriveNamePart(IDrive drive, string parameterName)
        {
            var parameter = drive.Parameter(parameterName);
            if (parameter != null)
            {
                // If the drive has no such parameter, MonitoredParameterNumber is left unset.
                MonitoredParameterNumber = new ParameterNumber(parameter);
            }
            // An empty chunk is padded to four spaces by ConnectedDriveName.
            NameChunk = String.Empty;
        }

        /// <summary>
        /// Portion of drive name for this part (unformatted).
        /// </summary>
        public string NameChunk { get; internal set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);
            NameChunk = GetChunk(newValue);
        }

        private string GetChunk(PValue pvalue)
        {
            string name = String.Empty;
            try
            {
                long chunk = pvalue.AsLong;
                // Reading starts at the highest byte, mirroring the packing in Rename, so
                // 0x50756D70 reads back as "Pump".
                int shift = 24;
                for (int i = 0; i < 4; i++)
                {
                    char c = (char)((chunk >> shift) & 0xFF);
                    // Bytes outside space to '~' become spaces, so a successful read always yields
                    // exactly four characters.
                    if (c >= ' ' && c <= '~')
                    {
                        name += c;
                    }
                    else
                    {
                        name += " "; // if out of printable character range replace with space
                    }
                    shift -= 8;
                }
            }
            catch (Exception ex)
            {
                // On failure, the characters built so far, possibly none, are returned.
                Logger.Warn("Failed to convert PValue " + pvalue.ToString() + " to a string: " + ex.Message + ".");
            }
            return name;
        }

        #region Logging

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
