using FenveZa.Connection;
using FenveZa.Devices;
using System;

namespace FenveZa.Virgo.ProjectActivity.Drives.Management
{
    /// <summary>
    /// This interface allows us to determine a default protocol (for things like reset password etc) from a classifier.
    /// </summary>
    public interface IClassifierProtocolFinder
    {
        /// <summary>
        /// Gets the protocol.
        /// </summary>
        /// <param name="driveClassifier">The drive classifier.</param>
        /// <returns></returns>
        Nullable<Protocol> GetProtocol(IClassifier driveClassifier);
    }
}
