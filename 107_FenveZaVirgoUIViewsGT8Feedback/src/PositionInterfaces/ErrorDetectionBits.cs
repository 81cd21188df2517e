using System;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.PositionInterfaces
{
    /// <summary>
    /// Defines the error detection bits.
    /// </summary>
    /// <remarks>
    /// This enum is non-localisable.
    /// </remarks>
    [Flags]
    internal enum ErrorDetectionBits
    {
        /// <summary>
        /// None enabled.
        /// </summary>
        None = 0,

        /// <summary>
        /// Enable Wire Break checking.
        /// </summary>
        EnableWireBreak = 0x1,

        /// <summary>
        /// Enable Phase Break checking.
        /// </summary>
        EnablePhaseBreak = 0x2,

        /// <summary>
        /// Enable SSI Power Supply checking.
        /// </summary>
        EnableSsiPowerSupply = 0x4,

        /// <summary>
        /// Disable Trips.
        /// </summary>
        DisableTrips = 0x8,

        /// <summary>
        /// Disable Trip 7.
        /// </summary>
        DisableTrip7 = 0x10
    }
}
