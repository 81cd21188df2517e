using System;
using FenveZa.Devices;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// Creates tools for setting up smart slots.
    /// </summary>
    internal abstract class EtherCATSetupToolFactory : ToolFactory
    {
        /// <summary>
        /// The tool's GUID.
        /// </summary>
        internal static Guid EtherCATSetupToolGuid = new Guid("{499e104e-ddf5-4829-86e4-9cee8fd71dd3}");

        /// <summary>
        /// Initializes a new instance of the <see cref="EtherCATSetupToolFactory"/> class.
        /// </summary>
        protected EtherCATSetupToolFactory()
            : base(EtherCATSetupToolGuid)
        { }

        #region Public methods

        /// <summary>
        /// Gets the factory of the parent tool.
        /// </summary>
        public override Guid ParentFactoryGuid
        {
            // Places the tool under the slot root tool, the same parent as the PDO mapping tool.
            get { return SlotRootToolInfo.SlotToolGuid; }
        }

        /// <summary>
        /// Returns a value indicating whether the specified device supports the tool.
        /// </summary>
        /// <returns>
        /// True if the device supports the tool; otherwise, False.
        /// </returns>
        public override bool IsToolSupported(IDevice device)
        {
            // The tool is offered only for devices that DeviceHelper reports as EtherCAT.
            return DeviceHelper.IsEtherCAT(device);
        }

        #endregion
    }
}
