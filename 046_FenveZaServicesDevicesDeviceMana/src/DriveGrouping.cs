using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.Services.Devices.DeviceManager
{
    internal class DriveGrouping
    {
        private readonly DriveGroupings _configurations;
        private Dictionary<IDriveGroupHeader, IList<IClassifier>> _groupedDrives;
        public IEnumerable<IDriveGroupHeader> Groups => _groupedDrives?.Keys;

        public IDictionary<IDriveGroupHeader, IList<IClassifier>> GroupedDrives => _groupedDrives;
        public DriveGrouping(DriveGroupings configurations)
        {
            _configurations = configurations;
        }

        public void GroupDrives(IEnumerable<IClassifier> allSupportedDevices)
        {
            // First select only the latest version and make the list unique
            var devices = allSupportedDevices.Where(IsValidDrive).OrderByDescending(c => c.Version.Value)
                                             .GroupBy(c => c.Family.Value << 16 | c.Product.Value).Select(g => g.First())
                                             .ToDictionary(GenerateProductId);

            // Rebuilt on every call, so a second call discards the previous grouping; Groups and
            // GroupedDrives stay null until the first call.
            _groupedDrives = new Dictionary<IDriveGroupHeader, IList<IClassifier>>();

            // Pass
            foreach (var groupConfiguration in _configurations.Groupings)
            {
                var drives = new List<IClassifier>();

                foreach (var driveInfo in groupConfiguration.Value)
                {
                    // A drive listed in more than one group lands only in the first group
                    // enumerated, because it is removed from devices once matched.
                    if (devices.TryGetValue(GenerateProductId(driveInfo), out var detectedDevice))
                    {
                        // Found
                        // Add to the drives to display if this defives is not excluded
                        if (false == driveInfo.Exclude)
                        {
                            // Excluded drives are still removed below, so they appear neither here
                            // nor in Misc.
                            drives.Add(detectedDevice);
                        }

                        // Remove this device from any further processing
                        // Not all types are fully defined - so groups may contain devices not
                        //  yet supported in this application
                        devices.Remove(GenerateProductId(driveInfo));
                    }
                }

                if (drives.Any())
                {
                    // Only add this group if we found at least 1 device in it 
                    _groupedDrives.Add(groupConfiguration.Key, drives);
                }
            }

            // Second pass
            // Add any units that still exist in devices to the misc group
            if (devices.Values.Any())
            {
                // A group read from the file with the same id and name as this header would make
                // Add throw here, if the header compares by those values.
                _groupedDrives.Add(new DriveGroupHeader("Misc", "Misc", legacy: false), devices.Values.OrderBy(c => c.DeviceName).ToList());
            }
        }

        /// <summary>
        /// Family in the upper 16 bits, product in the lower; family 2, product 5 gives 131077. A
        /// product above 65535 would overlap the family bits.
        /// </summary>
        private static int GenerateProductId(IClassifier classifier)
        {
            return classifier.Family.Value << 16 | classifier.Product.Value;
        }
        /// <summary>
        /// Must give the same key as the IClassifier overload, or configured drives never match
        /// detected ones.
        /// </summary>
        private static int GenerateProductId(IDriveGroupDetail driveInfo)
        {
            return driveInfo.Family << 16 | driveInfo.Product;
        }

        /// <summary>
        /// Only drives are grouped; every other device type is dropped before versions are
        /// compared.
        /// </summary>
        private static bool IsValidDrive(IClassifier classifier)
        {
            return classifier.DeviceType == DeviceType.Drive;
        }
    }
}
