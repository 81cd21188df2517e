using System.Linq;
using FenveZa.Devices;
using FenveZa.Utils;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;

namespace FenveZa.Virgo.Views.Options.SafetyViews.DeviceCompatibility
{
    /// <summary>
    /// Checks whether a drive's firmware suits a safety module: a minimum and maximum version, versions
    /// refused (black list) and, where a white list is given, the only versions accepted.
    /// </summary>
    /// <remarks>
    /// The firmware rules of the safety modules are given nowhere in the project. Chosen: every safety
    /// module accepts drive firmware from V01.00.00.00 up to V99.99.99.99, with no black or white list.
    /// Versions are coded as four two-digit decimal parts (1030000 is V01.03.00.00).
    /// </remarks>
    public class DeviceCompatibility
    {
        private const int MinimumFirmware = 1000000;
        private const int MaximumFirmware = 99999999;
        private static readonly int[] BlacklistedFirmware = new int[0];
        private static readonly int[] WhitelistedFirmware = new int[0];

        private readonly IClassifier _moduleClassifier;

        public DeviceCompatibility(IClassifier moduleClassifier)
        {
            _moduleClassifier = moduleClassifier;
        }

        /// <summary>
        /// Checks the drive's firmware. Invalid when the module is no safety module or the device is no drive.
        /// </summary>
        public CompatibilityResult DeviceValid(IClassifier driveClassifier, int firmwareVersion)
        {
            if (!_moduleClassifier.IsSafetyOption() || driveClassifier == null || driveClassifier.DeviceType != DeviceType.Drive)
            {
                return CompatibilityResult.Invalid;
            }

            if (firmwareVersion < MinimumFirmware)
            {
                return CompatibilityResult.BelowMinimum;
            }

            if (firmwareVersion > MaximumFirmware)
            {
                return CompatibilityResult.AboveMaximum;
            }

            if (BlacklistedFirmware.Contains(firmwareVersion))
            {
                return CompatibilityResult.InBlackList;
            }

            if (WhitelistedFirmware.Length > 0 && !WhitelistedFirmware.Contains(firmwareVersion))
            {
                return CompatibilityResult.NotInWhiteList;
            }

            return CompatibilityResult.Valid;
        }

        public string Minimum(IClassifier driveClassifier) => VersionToString(MinimumFirmware);

        public string Maximum(IClassifier driveClassifier) => VersionToString(MaximumFirmware);

        /// <summary>The refused versions, comma separated; empty when there are none.</summary>
        public string Blacklist(IClassifier driveClassifier) => string.Join(", ", BlacklistedFirmware.Select(VersionToString));

        /// <summary>The only versions accepted, comma separated; empty when any version in range is.</summary>
        public string Whitelist(IClassifier driveClassifier) => string.Join(", ", WhitelistedFirmware.Select(VersionToString));

        public string VersionToString(int version) => new SemanticVersion(version).ToString();
    }
}
