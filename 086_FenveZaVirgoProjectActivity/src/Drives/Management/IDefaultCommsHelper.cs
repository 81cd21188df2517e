/*
 * Looks up comms defaults for a drive, keyed either by device or by drive classifier: the default
 * protocol as a nullable Protocol, so null is a possible answer, the supported protocols, and the
 * default baud rate.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    public interface IDefaultCommsHelper
    {
        #region Methods

        Protocol? GetDefaultProtocol(IDevice device);

        Protocol? GetDefaultProtocol(IClassifier driveClassifier);

        IEnumerable<Protocol> SupportedProtocols(IDevice device);

        IEnumerable<Protocol> SupportedProtocols(IClassifier driveClassifier);

        int GetDefaultBaudRate(IClassifier driveClassifier);

        /// <summary>
        /// returns the default baud rate for the specified drive
        /// </summary>
        int GetDefaultBaudRate(IDevice device);

        #endregion
    }
}
