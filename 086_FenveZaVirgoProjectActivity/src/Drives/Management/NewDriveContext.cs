using FenveZa.Connection;
using FenveZa.Devices;
using System.Collections.Generic;
using System.Net;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    /// <summary>
    /// This is a "nice" way to construct a context for new drives
    /// </summary>
    /// <seealso cref="FenveZa.Virgo.ProjectActivity.Drives.Management.INewDriveContext" />
    public class NewDriveContext : INewDriveContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewDriveContext"/> class.
        /// </summary>
        public NewDriveContext()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewDriveContext"/> class.
        /// Use this constructor to set the three most important (and least likely to change attributes of the context)
        /// </summary>
        /// <param name="driveName">Name of the drive.</param>
        /// <param name="classifier">The classifier.</param>
        /// <param name="model">The model.</param>
        public NewDriveContext(string driveName, IClassifier classifier, IModel model)
        {
            // Only name, classifier and model are set here; the other settings stay at their
            // defaults (null references, DhcpEnabled false) until assigned.
            DriveName = driveName;
            // The classifier is stored as FirmwareVersionClassifier, so callers that look up a
            // default protocol through IClassifierProtocolFinder read it from this property.
            FirmwareVersionClassifier = classifier;
            // The references are kept as given, not copied, so later changes made through the
            // caller's objects show up in this context.
            Model = model;
        }

        /// <summary>
        /// Gets or sets the name of the drive.
        /// </summary>
        /// <value>
        /// The name of the drive.
        /// </value>
        public string DriveName { get; set; }

        /// <summary>
        /// Gets or sets the firmware version classifier.
        /// </summary>
        /// <value>
        /// The firmware version classifier.
        /// </value>
        public IClassifier FirmwareVersionClassifier { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public IModel Model { get; set; }

        /// <summary>
        /// Gets or sets the connection settings.
        /// </summary>
        /// <value>
        /// The connection settings.
        /// </value>
        public ConnectionSettings ConnectionSettings { get; set; }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public IMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>
        /// The region.
        /// </value>
        public IRegion Region { get; set; }

        /// <summary>
        /// Gets or sets the option modules.
        /// </summary>
        /// <value>
        /// The option modules.
        /// </value>
        public IDictionary<int, IClassifier> OptionModules { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [DHCP enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [DHCP enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool DhcpEnabled { get; set; }

        /// <summary>
        /// Gets or sets the netmask.
        /// </summary>
        /// <value>
        /// The netmask.
        /// </value>
        public IPAddress Netmask { get; set; }

        /// <summary>
        /// Gets or sets the gateway address.
        /// </summary>
        /// <value>
        /// The gateway address.
        /// </value>
        public IPAddress GatewayAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the drive has a four-quadrant power stage.
        /// </summary>
        public bool FourQuadrantPowerStage { get; set; }
    }
}
