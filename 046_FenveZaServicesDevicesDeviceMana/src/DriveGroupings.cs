/*
 * Loads drive groupings from DriveGroupConfiguration.xml in the given folder when the object is
 * constructed, mapping each group header to the family and product numbers of its drives. A
 * missing file, a root element not named Groups, or a parse exception does not throw; it leaves
 * the dictionary empty or only partly filled. A true exclude or legacy flag on a group overrides
 * the matching attribute on each of its drives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NLog;

namespace FenveZa.Services.Devices.DeviceManager
{
    public class DriveGroupings : IDriveGroupings
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private const string ConfigurationFile = "DriveGroupConfiguration.xml";

        private readonly Dictionary<IDriveGroupHeader, List<IDriveGroupDetail>> _groups = new Dictionary<IDriveGroupHeader, List<IDriveGroupDetail>>();

        public IDictionary<IDriveGroupHeader, List<IDriveGroupDetail>> Groupings => _groups;

        public DriveGroupings(string configurationFolder)
        {
            Read(Path.Combine(configurationFolder, ConfigurationFile));
        }

        private void Read(string configurationFileFullpath)
        {
            Log.Info("Loading drive group configuration");
            if (false == File.Exists(configurationFileFullpath))
            {
                // With no file the groupings stay empty, so every detected drive ends up in no
                // configured group.
                Log.Warn("{0} is missing", configurationFileFullpath);
                return;
            }

            try
            {
                var config = XElement.Load(configurationFileFullpath);
                // A root with any other name returns silently, with no groups and nothing logged.
                if (config.Name != "Groups")
                {
                    return;
                }

                // Create the Interfaces
                foreach (var group in config.Elements("Group"))
                {
                    XAttribute nameAtt = group.Attribute("name");
                    if (null == nameAtt)
                    {
                        Log.Warn("Missing groupname - skipping entire group");
                        continue;
                    }

                    XAttribute idAtt = group.Attribute("id");
                    if (null == idAtt)
                    {
                        // Without an id attribute, the group's name also serves as its id.
                        idAtt = nameAtt;
                    }

                    var groupExclude = ToBoolean(@group.Attribute("exclude"));
                    var groupLegacy = ToBoolean(@group.Attribute("legacy"));

                    // Every child of a Drives element is read as a drive, whatever its tag; nodes
                    // missing family or product return null and are dropped here.
                    var drivesInThisGroup = group.Elements("Drives").Elements()
                                                 .Select(d => ReadDeviceInfo(d, groupExclude, groupLegacy))
                                                 .Where(deviceInfo => null != deviceInfo).ToList();
                    var groupHeader = new DriveGroupHeader(idAtt.Value, nameAtt.Value, groupLegacy);
                    _groups.Add(groupHeader, drivesInThisGroup);
                }
            }
            catch (Exception e)
            {
                // An exception inside the loop stops reading here, so groups added before it stay
                // in the dictionary.
                Log.Error(e, "Unable to parse {0}", configurationFileFullpath);
            }
        }

        private IDriveGroupDetail ReadDeviceInfo(XElement driveNode, bool groupExclude, bool groupLegacy)
        {
            XElement family = driveNode.Element("Family");
            XElement product = driveNode.Element("Product");

            var exclude = groupExclude;
            var legacy = groupLegacy;
            // Only a false group flag lets the drive's own attribute decide, so a drive cannot
            // switch off a flag its group turns on.
            if (false == groupExclude)
            {
                // Group setting not set - then check individual drive
                exclude = ToBoolean(driveNode.Attribute("exclude"));
            }

            if (false == groupLegacy)
            {
                // Group setting not set - then check individual drive
                legacy = ToBoolean(driveNode.Attribute("legacy"));
            }
            
            
            if (false == string.IsNullOrEmpty(family?.Value))
            {
                if (false == string.IsNullOrEmpty(product?.Value))
                {
                    // Non-numeric family or product text makes Convert.ToInt32 throw, which ends
                    // the whole read in Read's catch.
                    return new DriveGroupDetail(Convert.ToInt32(family.Value), Convert.ToInt32(product.Value), exclude, legacy);
                }
            }
            Log.Warn("Malformed drive node - family or product missing");
            return null;
        }

        private bool ToBoolean(XAttribute driveAttribute)
        {
            // A missing attribute counts as false; text other than true or false makes
            // Convert.ToBoolean throw.
            return Convert.ToBoolean(driveAttribute?.Value ?? "false");
        }
    }
}
