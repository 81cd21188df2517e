using System;

namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Enums
{
    /// <summary>
    /// Flags which are applied to digital encoders to adjust their behaviour when non-fatal faults are detected.
    /// </summary>
    [Flags]
    public enum ErrorDetectionBits
    {
        /// <summary>
        /// Values are single bits and combine; for example 1 | 8 enables wire break detection with
        /// trips disabled.
        /// </summary>
        None = 0,
        /// <summary>
        /// 0x0001 Wire break detection
        /// </summary>
        EnableWireBreak = 1,
        /// <summary>
        /// 0x0002 Phase break detection
        /// </summary>
        EnablePhaseBreak = 2,
        /// <summary>
        /// 0x0004 SSI Power supply status detection
        /// </summary>
        EnableSsiPowerSupply = 4,
        /// <summary>
        /// 0x0008 Do not trip the drive when these warnings occur.  If not set the drive's thermal models 
        /// may be modified to predict when one of the non-fatal errors may actually be a fatal one and 
        /// changed accordingly.
        /// </summary>
        DisableTrips = 8
    }
}
