/*
 * Reads and writes the drive name, which the drive stores as packed characters across several
 * integer parameters. The factory picks a five-part layout of two characters each, ten characters
 * in all, for drives that Products.IsOneOf matches against 513. All other drives get a four-part
 * layout of four characters each, sixteen in all. Refresh seeds the parts from the connection's
 * device identification. Update rebuilds DriveName from the parts' chunks in list order. Rename
 * packs the new name into integers and writes every part in one SetValues call. Each
 * ConnectedDriveNamePart decodes its own value into four characters.
 */
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.DriveName
{
    public class ConnectedDriveNameFactory
    {
        internal static IConnectedDriveName Create(IDrive drive)
        {
            // Both variants implement IConnectedDriveName, so callers never need to know which
            // layout was chosen.
            return Products.IsOneOf(drive.Classifier, 513)
                ? new ConnectedDriveNameHelium(drive)
                : new ConnectedDriveName(drive);
        }
    }

    internal abstract class ConnectedDriveNameBase : CompoundMonitoredProperty
    {
        /// <summary>
        /// Every character must lie between space and tilde, inclusive. An empty string passes,
        /// because All is true for an empty sequence.
        /// </summary>
        public virtual bool IsValidDriveName(string name)
        {
            //printable ascii characters are 32 through 126
            return name.All(t => t >= ' ' && t <= '~');
        }

        protected virtual string FindDriveName(IConnection connection)
        {
            // Returns null when the device type casts to -1, so Refresh leaves the parts
            // untouched. Otherwise it returns the trimmed name, or null if the name is null.
            return (int)connection.DeviceIdentification.DeviceType != -1 ? connection.DeviceIdentification.Name?.Trim() : null;
        }
    }

    internal class ConnectedDriveNameHelium : ConnectedDriveNameBase, IConnectedDriveName
    {
        public ConnectedDriveNameHelium(IDrive drive)
        {
            var simpleMonitoredProperties = new List<SimpleMonitoredProperty>
            {
                new ConnectedDriveNamePart(drive, "DriveName12"),
                new ConnectedDriveNamePart(drive, "DriveName34"),
                new ConnectedDriveNamePart(drive, "DriveName56"),
                new ConnectedDriveNamePart(drive, "DriveName78"),
                new ConnectedDriveNamePart(drive, "DriveName910")
            };

            SimpleMonitoredProperties = simpleMonitoredProperties;
        }

        public string DriveName { get; private set; }

        public void Refresh(IConnection connection)
        {
            DriveName = FindDriveName(connection);
            if (DriveName == null)
            {
                return;
            }

            // The name is padded to ten characters and cut into two-character chunks in part
            // order. For example, "Pump" gives "Pu", "mp", "  ", "  " and "  ". Any characters
            // past the tenth are ignored.
            string name = DriveName.PadRight(10);
            var nameChunks = SimpleMonitoredProperties.Cast<ConnectedDriveNamePart>().ToArray();
            for (int readNameIndex = 0; readNameIndex < 5; readNameIndex++)
            {
                int charIndex = readNameIndex*2;
                var chars = name.ToCharArray(charIndex, 2);
                string part = string.Join(string.Empty, chars);
                nameChunks[readNameIndex].NameChunk = part;
            }
        }

        public override void Update(ParameterNumber monitoredParameterNumber, PValue newValue)
        {
            base.Update(monitoredParameterNumber, newValue);

            try
            {
                // A chunk from GetChunk holds four characters, and this join takes only the last two;
                // PadRight(2) only lengthens shorter chunks.
                IEnumerable<char> nameChars = SimpleMonitoredProperties.Cast<ConnectedDriveNamePart>().SelectMany(p => (p.NameChunk.Length > 2 ? p.NameChunk.Substring(p.NameChunk.Length - 2) : p.NameChunk).PadRight(2));
                // Joining the five two-character pieces in list order and trimming drops the
                // padding from the end of the name.
                string name = string.Join(string.Empty, nameChars);
                DriveName = name.Trim();
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to update drive name: " + ex.Message + ".");
            }
        }

        public bool Rename(IConnection connection, string newName)
        {
            // Exact match, untrimmed, so "Pump " is not treated as equal to "Pump". A name not yet
            // read (null) never matches.
            if (DriveName != null && DriveName.Equals(newName))
            {
                return true;
            }

            // Validation runs on the untrimmed name, so an invalid character anywhere, even in
            // trailing text that would later be cut, rejects the rename.
            if (!IsValidDriveName(newName))
            {
                return false;
            }

            try
            {
                newName = newName.Trim();
                // After trimming, the name is cut or padded to exactly ten characters, so the
                // indexes 0 to 9 below are always in range.
                newName = newName.Length > 10 ? newName.Substring(0, 10) : newName.PadRight(10, ' ');
                // Each pair goes high character first: "AB" gives 65 * 256 + 66 = 16706.
                long char1Char2 = (newName[0] << 8) + newName[1];
                long char3Char4 = (newName[2] << 8) + newName[3];
                long char5Char6 = (newName[4] << 8) + newName[5];
                long char7Char8 = (newName[6] << 8) + newName[7];
                long char9Char10 = (newName[8] << 8) + newName[9];

                long[] nameChunks = { char1Char2, char3Char4, char5Char6, char7Char8, char9Char10 };
                Dictionary<ParameterNumber, PValue> nameCalls = new Dictionary<ParameterNumber, PValue>();
                // The parts are matched to chunks by list order, DriveName12 first. If Add throws,
                // for example on a duplicate parameter number, the catch returns false and nothing
                // is written.
                var parameterNumbers = SimpleMonitoredProperties.ToArray();
                for (int i = 0; i < 5; i++)
                {
                    nameCalls.Add(parameterNumbers[i].MonitoredParameterNumber, (PValue)nameChunks[i]);
                }

                // All five values go in one call, and the name is changed only if every write is
                // reported OK.
                var setResult = connection.SetValues(nameCalls);
                if (setResult.AllOk)
                {
                    // The stored name drops the padding, so renaming to "Pump" records "Pump", not
                    // "Pump" followed by six spaces.
                    DriveName = newName.Trim();
                }

                return setResult.AllOk;
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to rename drive to '" + newName + "': " + ex.Message + ".");
                return false;
            }
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }

    internal class ConnectedDriveName : ConnectedDriveNameBase, IConnectedDriveName
    {
        public ConnectedDriveName(IDrive drive)
        {
            var simpleMonitoredProperties = new List<SimpleMonitoredProperty>();
            simpleMonitoredProperties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars1512"));
            simpleMonitoredProperties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars118"));
            simpleMonitoredProperties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars74"));
            simpleMonitoredProperties.Add(new ConnectedDriveNamePart(drive, "DriveNameChars30"));
            SimpleMonitoredProperties = simpleMonitoredProperties;
        }

        public string DriveName { get; private set; }

        public void Refresh(IConnection connection)
        {
            DriveName = FindDriveName(connection);
            if (DriveName == null)
            {
                return;
            }

            // The name is padded to sixteen characters and cut into four-character chunks in part
            // order, DriveNameChars1512 first. Characters past the sixteenth are ignored.
            string name = DriveName.PadRight(16);
            var nameChunks = SimpleMonitoredProperties.Cast<ConnectedDriveNamePart>().ToArray();
            for (int readNameIndex = 0; readNameIndex < 4; readNameIndex++)
            {
                int charIndex = readNameIndex*4;
                var chars = name.ToCharArray(charIndex, 4);
                string part = string.Join(string.Empty, chars);
                nameChunks[readNameIndex].NameChunk = part;
            }
        }

        public override void Update(ParameterNumber monitoredParameterNumber, PValue newValue)
        {
            base.Update(monitoredParameterNumber, newValue);

            try
            {
                // Padding each chunk to four characters keeps every part in its slot, even for a
                // chunk that is still empty.
                IEnumerable<char> nameChars = SimpleMonitoredProperties.Cast<ConnectedDriveNamePart>().SelectMany(p => p.NameChunk.PadRight(4));
                string name = string.Join(string.Empty, nameChars);
                DriveName = name.Trim();
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to update drive name: " + ex.Message + ".");
            }
        }

        public bool Rename(IConnection connection, string newName)
        {
            if (DriveName != null && DriveName.Equals(newName))
            {
                return true;
            }

            if (!IsValidDriveName(newName))
            {
                return false;
            }

            try
            {
                newName = newName.Trim();
                if (newName.Length > 16)
                {
                    newName = newName.Substring(0, 16);
                }
                else
                {
                    newName = newName.PadRight(16, ' ');
                }

                // Four characters are packed high byte first: "ABCD" gives 65 * 16777216 + 66 *
                // 65536 + 67 * 256 + 68 = 1094861636. Validation caps each character at 126, so
                // the int shifts stay below int.MaxValue and never turn negative.
                long char1Char2Char3Char4 = (newName[0] << 24) + (newName[1] << 16) + (newName[2] << 8) + newName[3];
                long char5Char6Char7Char8 = (newName[4] << 24) + (newName[5] << 16) + (newName[6] << 8) + newName[7];
                long char9Char10Char11Char12 = (newName[8] << 24) + (newName[9] << 16) + (newName[10] << 8) + newName[11];
                long char13Char14Char15Char16 = (newName[12] << 24) + (newName[13] << 16) + (newName[14] << 8) + newName[15];

                long[] nameChunks = { char1Char2Char3Char4, char5Char6Char7Char8, char9Char10Char11Char12, char13Char14Char15Char16 };
                Dictionary<ParameterNumber, PValue> nameCalls = new Dictionary<ParameterNumber, PValue>();
                var parameterNumbers = SimpleMonitoredProperties.ToArray();
                for (int i = 0; i < 4; i++)
                {
                    nameCalls.Add(parameterNumbers[i].MonitoredParameterNumber, (PValue)nameChunks[i]);
                }

                // The name is updated only when SetValues reports every write OK. Otherwise the
                // old name stays and false is returned.
                var setResult = connection.SetValues(nameCalls);
                if (setResult.AllOk)
                {
                    DriveName = newName.Trim();
                }

                return setResult.AllOk;
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to rename drive to '" + newName + "': " + ex.Message + ".");
                return false;
            }
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }

    internal class ConnectedDriveNamePart : SimpleMonitoredProperty
    {
        /// <summary>
        /// Without the named parameter, no number is set. NameChunk still starts empty, so the join
        /// in Update works before any value arrives.
        /// </summary>
        public ConnectedDriveNamePart(IDrive drive, string parameterName)
        {
            var namePart = drive.Parameter(parameterName);
            if (namePart != null)
            {
                MonitoredParameterNumber = new ParameterNumber(namePart);
            }
            NameChunk = string.Empty;
        }

        public string NameChunk { get; internal set; }

        public override void Update(PValue newValue)
        {
            base.Update(newValue);
            NameChunk = GetChunk(newValue);
        }

        /// <summary>
        /// Reads the value as a long and takes four bytes from bit 24 down to bit 0, high byte
        /// first, so 1094861636 gives "ABCD". Bits above the low 32 are ignored. On failure it
        /// returns whatever was built so far, which is empty if AsLong itself throws.
        /// </summary>
        private string GetChunk(PValue pvalue)
        {
            string result = string.Empty;
            try
            {
                long pValueAsLong = pvalue.AsLong;
                int shiftBits = 24;
                for (int i = 0; i < 4; i++)
                {
                    char letter = (char)((pValueAsLong >> shiftBits) & 0xFF);
                    // Bytes outside printable ASCII become spaces, so the chunk always has four
                    // characters and the later trim can remove them.
                    if ((letter >= 32) && (letter <= 126))
                    {
                        result += letter;
                    }
                    else
                    {
                        result += " ";
                    }
                    shiftBits -= 8;
                }
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to convert PValue " + pvalue.ToString() + " to a string: " + ex.Message + ".");
            }

            return result;
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
