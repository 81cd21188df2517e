/*
 * Loads named drive groups once, at construction, from an XML file in the given folder into a
 * dictionary keyed by group name. A missing file, a root other than Groups, or a parse exception
 * leaves the dictionary empty or holding only the groups finished before the failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NLog;

namespace FenveZa.Services.Devices.DeviceManager
{
    internal class DriveGroupingConfiguration 
    {
        private const string ConfigurationFile = "DriveGroupConfiguration.xml";
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers can change the loaded groups.
        /// </summary>
        public IDictionary<string, List<DeviceInfo>> Groupings => _groups;

        private readonly Dictionary<string, List<DeviceInfo>> _groups = 
                        new Dictionary<string, List<DeviceInfo>>();

        public DriveGroupingConfiguration(string configurationFolder)
        {
            Read(Path.Combine(configurationFolder, ConfigurationFile));
        }

        private void Read(string configurationFileFullpath)
        {
            Log.Info("Loading drive group configuration");
            if (!File.Exists(configurationFileFullpath))
            {
                Log.Warn("{0} is missing", configurationFileFullpath);
                return;
            }

            try
            {
                var root = XElement.Load(configurationFileFullpath);
                // A wrong root element leaves no groups and logs nothing.
                if (root.Name != "Groups")
                    return;

                foreach (var group in root.Elements("Group"))
                {
                    var name = group.Attribute("name");
                    if (name == null)
                    {
                        Log.Warn("Missing groupname - skipping entire group");
                        continue;
                    }
                    // Every child of each Drives element is read as a drive; children missing
                    // family or product come back null and are dropped here.
                    var infos = group.Elements("Drives")
                            .Elements()
                            .Select(ReadDeviceInfo)
                            .Where(deviceInfo => deviceInfo != null)
                            .ToList();

                    // A repeated group name makes Add throw; the catch below logs it and skips all
                    // later groups.
                    _groups.Add(name.Value, infos);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to parse {0}", configurationFileFullpath);
            }
        }

        private static DeviceInfo ReadDeviceInfo(XElement driveNode)
        {
            var family = driveNode.Element("Family");
            var product = driveNode.Element("Product");
            var exclude = driveNode.Element("Exclude");

            if (!string.IsNullOrEmpty(family?.Value) 
             && !string.IsNullOrEmpty(product?.Value))
            {
                // A non-numeric family or product, or an exclude value other than true or false,
                // throws and aborts the rest of Read through its catch.
                return new DeviceInfo(Convert.ToInt32(family.Value), 
                                      Convert.ToInt32(product.Value), 
                                      exclude != null && Convert.ToBoolean(exclude.Value));
            }
            Log.Warn("Malformed drive node - family or product missing");
            return null;
        }
    }
}
