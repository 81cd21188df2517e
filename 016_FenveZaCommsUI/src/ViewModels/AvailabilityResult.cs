using System.Diagnostics.CodeAnalysis;
using System.Windows;

using FenveZa.Comms.UI.Helpers;
using FenveZa.Common.Utils;

namespace FenveZa.Comms.UI.ViewModels
{
    /// <summary>
    /// Unknown is zero, so an unset field starts there; it is not a scan outcome like the other
    /// three.
    /// </summary>
    public enum AvailabilityResult
    {
        //none of the scan updates have arrived yet
        Unknown,
        /// <summary>
        /// Device is available.
        /// </summary>
        Available,
        /// <summary>
        /// Device is not available on the network.
        /// </summary>
        NotAvailable,
        /// <summary>
        /// Device is on the wrong subnet
        /// </summary>
        DifferentSubnet
    }
}
