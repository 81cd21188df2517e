/*
 * Gives physical-drive discovery settings that always report valid and have an empty summary, so
 * the settings check in CanStartDiscovery passes whenever these are configured; the part is
 * non-shared, so each import gets a new instance.
 */
using System.ComponentModel.Composition;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;

namespace FenveZa.Virgo.Project.Drives.Discovery
{
    [Export("Virgo.Project.Drives.Discovery.PhysicalDriveDiscoverySettings", typeof(IPhysicalDriveDiscoverySettings))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PhysicalDriveDiscoverySettings : IPhysicalDriveDiscoverySettings
    {
        #region IDiscoverySettings Members

        public bool IsValid
        {
            get
            {
                return true;
            }
        }

        public string Summary
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
