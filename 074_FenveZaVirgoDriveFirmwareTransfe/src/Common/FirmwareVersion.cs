/*
 * Holds a firmware kind together with an optional version built from a single integer.
 */
using FenveZa.Utils;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    public class FirmwareVersion
    {
        public enum FirmwareType
        {
            User,
            Power,
            Ethernet
        }

        private readonly SemanticVersion _semanticVersion;
        public FirmwareVersion(int version = -1, FirmwareType type = FirmwareType.User)
        {
            Type = type;
            // -1 marks "no version", which leaves _semanticVersion null so that Version returns an
            // empty string.
            _semanticVersion = version == -1 ? null : new SemanticVersion(version);
        }

        public FirmwareType Type { get; }

        public string Version => _semanticVersion?.ToString() ?? "";
    }
}
