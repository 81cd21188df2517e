/*
 * Supplies dashboard content for one kind of tool. A tool qualifies only when its Guid equals
 * DefaultOptionDashboardToolGuid and its Context is a device that DeviceHelper.IsSafety accepts.
 * For such a tool, GetContent finds the master drive's slot holding that device and passes both to
 * the dashboard view finder. Every other tool gets null.
 */
using System;
using System.Linq;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Views;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup;
using FenveZa.Slots;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Tools
{
    internal class ToolContentProvider : IToolContentProvider
    {
        internal static Guid DefaultOptionDashboardToolGuid = new Guid("{EBADC6F0-B9C5-4D0C-ADB7-FCAC780DEDAC}");

        private readonly ProjectDashboardViewFinder _dashboardViewFinder = new ProjectDashboardViewFinder();

        /// <inheritdoc />
        public bool ProvidesContentFor(IToolInfo toolInfo)
        {
            // Uses the same check as GetContent, so both methods agree on which tools this
            // provider handles.
            if (IsSafetyDashboard(toolInfo))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public object GetContent(IToolInfo toolInfo)
        {
            if (IsSafetyDashboard(toolInfo))
            {
                var masterDevice = toolInfo.WorkspaceDrive.Device;
                var option = toolInfo.Context as Devices.IDevice;
                // The slot is null when the master device is null or no slot holds the context
                // device, and the finder still receives that null.
                var slot = masterDevice?.Slots.FirstOrDefault(s => s.Device == option);

                return _dashboardViewFinder.FindDashboardView(masterDevice, slot);
            }

            return null;
        }

        private static bool IsSafetyDashboard(IToolInfo toolInfo)
        {
            if (toolInfo.Guid == DefaultOptionDashboardToolGuid)
            {
                if (toolInfo.Context is Devices.IDevice device)
                {
                   if (DeviceHelper.IsSafety(device))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
