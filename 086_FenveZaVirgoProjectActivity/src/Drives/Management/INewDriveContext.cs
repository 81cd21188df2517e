/*
 * Settings gathered for a new drive: name, firmware classifier, model, connection settings, mode,
 * region and option modules keyed by int are all settable, while the DHCP flag, netmask, gateway
 * address and four-quadrant power stage flag are read-only here.
 */
using System.Net;
using FenveZa.Devices;
using FenveZa.Connection;
using System.Collections.Generic;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    public interface INewDriveContext
    {
        #region Properties

        string DriveName { get; set; }

        IClassifier FirmwareVersionClassifier { get; set; }

        IModel Model { get; set; }

        ConnectionSettings ConnectionSettings { get; set; }

        IMode Mode { get; set; }

        IRegion Region { get; set; }

        IDictionary<int, IClassifier> OptionModules { get; set; }

        bool DhcpEnabled { get; }

        //! Returns netmask
        IPAddress Netmask { get; }

        //! Returns gateway IP Address
        IPAddress GatewayAddress { get; }

        bool FourQuadrantPowerStage { get; }
        #endregion
    }
}
