/*
 * View model for one discovered physical drive. It adds display text for the drive type and the
 * connection to the base include and highlight behaviour, and returns the discovered drive as its
 * inner source.
 */
using FenveZa.CommsServer;
using static FenveZa.CommsServer.Protocol;
using FenveZa.Services.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;

namespace FenveZa.Virgo.Project.Drives.ImportSources
{
    public class PhysicalDriveSourceViewModel : DriveSourceViewModel, IPhysicalDriveSource
    {
        #region "Constructors"

        public PhysicalDriveSourceViewModel(IDiscoveredPhysicalDrive discoveredPhysicalDrive)
        {
            DiscoveredPhysicalDrive = discoveredPhysicalDrive;
        }

        #endregion

        #region "Properties"

        public IDiscoveredPhysicalDrive DiscoveredPhysicalDrive { get; private set; }

        public string DriveTypeAsString
        {
            get
            {
                DriveType driveType = DiscoveredPhysicalDrive.Drive.DriveType;
                // Unidrive_M gets its own localised name; any other type shows its enum name, a
                // space, then the localised drive string.
                return driveType == DriveType.Unidrive_M ? Strings.SR.UnidriveMName : DiscoveredPhysicalDrive.Drive.DriveType + " " + Strings.SR.DriveString;
            }
        }

        public string ConnectionDescription
        {
            get
            {
                // An RTU connection appends the COM port to its label. Ethernet uses a fixed
                // label, and any other protocol value falls back to the unknown string.
                switch (DiscoveredPhysicalDrive.Drive.CommsDiscoveredDrive.Protocol.Value)
                {
                    case T_PROTOCOL.RTU:
                        return Strings.SR.RTUConnection + DiscoveredPhysicalDrive.Drive.CommsDiscoveredDrive.Protocol.ComPort;
                    case T_PROTOCOL.ETHERNET:
                        return Strings.SR.EthernetConnection;
                    default:
                        return Strings.SR.UnknownString;
                }
            }
        }

        public override object InnerSource
        {
            get
            {
                return DiscoveredPhysicalDrive;
            }
        }

        #endregion
    }
}
