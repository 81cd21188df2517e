/*
 * Supplies drive type names to the discovery layer through a MEF export, looking them up in the
 * imported device manager. Option names, slot counts and internal slot ids are not provided here
 * and always come back as null.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.UI;
using FenveZa.Slots;
using FenveZa.Transfers;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.Project.Drives.Strings;
using NLog;
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Virgo.Project.Drives.Online;

namespace FenveZa.Virgo.Project.Drives.Management
{
    [Export(typeof(Comms.Discovery.IDeviceDataProvider))]
    public class DeviceDataProvider : Comms.Discovery.IDeviceDataProvider
    {
        #region Imports

        [Import]
        private Lazy<IDeviceManager> _deviceManager;

        #endregion

        public string GetDriveTypeName(int productId, int derivativeId)
        {
            // The manager is called with derivativeId first and productId second. A missing import
            // or an unmatched pair yields null.
            var classifier = _deviceManager?.Value.GetSupportedDevice(derivativeId, productId);
            return classifier?.DeviceName;
        }

        public string GetOptionTypeName(int slotid, int optionId)
        {
            return null;
        }

        public int? GetDriveSlotCount(int productId, int derivativeId)
        {
            return null;
        }

        public int? GetInternalSlotId(int productId, int derivativeId)
        {
            return null;
        }
    }
}
