using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties
{
    /// <summary>
    /// Handles properties for the drive name, which is stored as individual ASCII codes across four
    /// different parameters.
    /// </summary>
    internal class ConnectedDriveName : CompoundMonitoredProperty, IIdentifiedProperty, IConnectedProperty
    {
        /// <summary>
        /// Parts must stay in this order: Refresh, Update and Rename pair them by index, with index
        /// 0 holding the first four characters.
        /// </summary>
        public ConnectedDriveName(IDrive drive)
        {
            var properties = new List<SimpleMonitoredProperty>();
            properties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars1512"));
            properties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars118"));
            properties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars74"));
            properties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars30"));

            SimpleMonitoredProperties = properties;
        }

        public string DriveName { get; private set; }

        #region IConnectedProperty Members

        public void Refresh(IConnection connection)
        {
            DriveName = FindDriveName(connection);
            // A connection without identification leaves the parts' chunks as they were.
            if (DriveName == null) { return; }

            // Padding to 16 keeps ToCharArray(first, 4) in range for short names. Only the first
            // 16 characters are used; "Pump" gives "Pump" followed by three all-space chunks.
            string pName = DriveName.PadRight(16);
            var props = SimpleMonitoredProperties.Cast<ConnectedDriveNamePart>().ToArray();
            for (int i = 0; i < 4; i++)
            {
                int first = i * 4;
                var chunkChar = pName.ToCharArray(first, 4);
                var chunkString = String.Join(String.Empty, chunkChar);
                props[i].NameChunk = chunkString;
            }
        }

        #endregion

        #region IMonitoredPropertyHolder Members

        /// <summary>
        /// Updates the drive name for the latest value.
        /// </summary>
        /// <param name="monitoredParameterNumber">
        /// <see cref="ParameterNumber"/> of the monitored parameter that has been updated.
        /// </param>
        /// <param name="newValue">New parameter value.</param>
        public override void Update(ParameterNumber monitoredParameterNumber, PValue newValue)
        {
            base.Update(monitoredParameterNumber, newValue);
            try
            {
                var drivechars = SimpleMonitoredProperties.Cast<ConnectedDriveNamePart>()
                    .SelectMany(p => p.NameChunk.PadRight(4));
                var drivename = String.Join(String.Empty, drivechars);
                DriveName = drivename.Trim();
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to update drive name: " + ex.Message + ".");
            }
        }

        #endregion 

        #region Renaming

        /// <summary>
        /// Changes the drive name recorded in the connected device registers.
        /// </summary>
        /// <param name="connection">Connection to send the rename messages on.</param>
        /// <param name="newName">New name for the drive.</param>
        /// <returns>
        /// True if the name has been successfully changed, otherwise false.
        /// </returns>
        /// <remarks>
        /// We need to update all four drive name parts.  If any update fails then name change will
        /// be deemed to have failed.  No need to revert the recent successful parts back to the old
        /// values as we expect to be disconnected from device and to update the connected device's
        /// drive name properties on re-connection.
        /// </remarks>
        internal bool Rename(IConnection connection, string newName)
        {
            // An unchanged name reports success without writing anything.
            if (DriveName != null && DriveName.Equals(newName)) { return true; }
            if (!IsValidDriveName(newName)) { return false; }

            try
            {
                // After trimming, the name is cut or padded to exactly 16 characters, so indexes 0
                // to 15 below are always in range.
                newName = newName.Trim();
                if (newName.Length > 16)
                {
                    newName = newName.Substring(0, 16);
                }
                else
                {
                    newName = newName.PadRight(16, ' ');
                }

                // The first character goes in the highest byte: "Pump" packs to 0x50756D70. The
                // shifts are int arithmetic, but validation caps each character at '~' (0x7E), so
                // 0x7E << 24 still fits without turning negative.
                long name1512 = (newName[0] << 24) + (newName[1] << 16) + (newName[2] << 8) + newName[3];
                long name118 = (newName[4] << 24) + (newName[5] << 16) + (newName[6] << 8) + newName[7];
                long name74 = (newName[8] << 24) + (newName[9] << 16) + (newName[10] << 8) + newName[11];
                long name30 = (newName[12] << 24) + (newName[13] << 16) + (newName[14] << 8) + newName[15];
                var chunks = new[] { name1512, name118, name74, name30 };

                var values = new Dictionary<ParameterNumber, PValue>();
                var parts = SimpleMonitoredProperties.ToArray();
                for (int i = 0; i < 4; i++)
                {
                    // Add throws if two parts share a parameter number; the catch then returns
                    // false.
                    values.Add(parts[i].MonitoredParameterNumber, chunks[i]);
                }

                var result = connection.SetValues(values);
                // DriveName changes only when all four writes succeed. It is stored trimmed,
                // matching the form Update and Refresh produce.
                if (result.AllOk)
                {
                    DriveName = newName.Trim();
                }
                return result.AllOk;
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to rename drive to '" + newName + "': " + ex.Message + ".");
                return false;
            }
        }

        /// <summary>
        /// Determines if the drive name is valid for a drive.
        /// </summary>
        /// <param name="name">Name to validate.</param>
        /// <returns>True if the drive name is valid, otherwise false.</returns>
        /// <remarks>
        /// A valid name is considered to consist only of visible ASCII characters and spaces.
        /// </remarks>
        internal bool IsValidDriveName(string name)
        {
            // Validation runs before trimming. Allowed characters are space to '~' (0x20 to 0x7E);
            // an empty name passes and is written as 16 spaces.
            for (int i = 0; i < name.Length; i++)
            {
                if ((name[i] < ' ') || name[i] > '~') { return false; }
            }
            return true;
        }

        #endregion

        #region Private Utility Methods

        /// <summary>
        /// Determines the drive's name from the connected device's identification.
        /// </summary>
        /// <returns>Readable drive name, or null if the device has no identification.</returns>
        private string FindDriveName(IConnection connection)
        {
            if (connection.DeviceIdentification.DeviceType == DeviceType.NoIdentification)
            {
                return null;
            }
            return connection.DeviceIdentification.Name?.Trim();
        }
        #endregion

        #region Logging

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
