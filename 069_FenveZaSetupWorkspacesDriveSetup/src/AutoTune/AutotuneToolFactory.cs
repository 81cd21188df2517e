/*
 * Decides whether a drive gets the autotune tool and builds its tool info. The abstract factory
 * holds the shared tool Guid and a support check that turns down devices whose classifier is in a
 * fixed product list, in the elevator or Lanterix product sets, or in family 2. The two concrete
 * factories differ only in the tool info they create and in where the tool is placed.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.AutoTune
{
    internal abstract class AutotuneToolFactory : ToolFactory
    {
        /// <summary>
        /// Both concrete factories and AutotuneToolInfo.Guid share this Guid, so lookups such as
        /// ToolCollection.FindTool see the two variants as one tool.
        /// </summary>
        internal static Guid AutotuneToolGuid = new Guid("{53B1B0B2-866D-4FE7-BA6E-44BD399F0631}");

        private static int[] UnsupportedProducts { get; } = new int[] { 23, 10, 267, 266, 11, 259, 260, 261, 262 };

        protected AutotuneToolFactory() : base(AutotuneToolGuid) { }

        public override bool IsToolSupported(IDevice device)
        {
            if (device.Classifier.IsOneOf(UnsupportedProducts) ||
                device.Classifier.IsOneOf(FenveZa.Devices.Products.ElevatorDrives) ||
                device.Classifier.IsOneOf(FenveZa.Devices.Products.LanterixDrives) ||
                device.Classifier.IsFamily(2))
            {
                return false;
            }

            return true;
        }
    }

    internal class DriveSetupAutotuneToolFactory : AutotuneToolFactory, IDriveSetupToolFactory
    {
        /// <summary>
        /// This parent Guid is what ToolManager.GetToolFactories matches, so this factory is
        /// returned only under the setup tool.
        /// </summary>
        public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid;

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new DriveSetupAutotuneToolInfo(device);
        }
    }

    internal class StandaloneAutotuneToolFactory : AutotuneToolFactory, IStandaloneToolFactory
    {
        public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
        {
            return new StandaloneAutotuneToolInfo(device);
        }
    }
}
