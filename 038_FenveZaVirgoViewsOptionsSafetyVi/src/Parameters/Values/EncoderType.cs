using System.ComponentModel;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    /// <summary>
    /// Enumerates the possible encoder types for safe encoders.
    /// </summary>
    public enum EncoderType
    {
        /// <summary>
        /// The item may selected to NONE
        /// </summary>
        [Description("None")]
        None = -1,

        /// <summary>
        /// AB quadrature encode - 20kHz fixed approx sine wave commutation
        /// </summary>
        [Description("AB")]
        Ab = 0,

        /// <summary>
        /// FD Frequency output, Direction output encoder - 20kHz fixed approx sine wave commutation
        /// </summary>
        [Description("FD")]
        Fd = 1,

        /// <summary>
        /// FR Frequency forward, frequency reverse encoder encoder
        /// </summary>
        [Description("FR")]
        Fr = 2,

        /// <summary>
        /// AB quadrature encoder with servo commutation signals
        /// </summary>
        [Description("AB Servo")]
        AbServo = 3,

        /// <summary>
        /// FD Frequency output, Direction output encoder with servo commutation signals
        /// </summary>
        [Description("FD Servo")]
        FdServo = 4,

        /// <summary>
        /// FR Frequency forward, frequency reverse encoder with servo commutation signals
        /// </summary>
        [Description("FR Servo")]
        FrServo = 5,

        /// <summary>
        /// Sincos signal encoder with internal interpolation - otherwise similar to AB
        /// </summary>
        [Description("SC")]
        Sc = 6,

        /// <summary>
        /// specific protocol for Hiperface Sincos encoders
        /// </summary>
        [Description("SC Hiperface")]
        ScHiperface,

        /// <summary>
        /// 'Clock' and 'Data' signals along with 2 Sincos tracks
        /// </summary>
        [Description("EnDat")]
        EnDat,

        /// <summary>
        /// An 'EnDat' encoder with the inclusion of Sincos signals
        /// </summary>
        [Description("SC EnDat")]
        ScEnDat,

        /// <summary>
        /// 'Clock' and 'Data' signals for serial based communication
        /// </summary>
        [Description("SSI")]
        Ssi,

        /// <summary>
        /// An 'SSI' encoder with the additional support of Sincos signals
        /// </summary>
        [Description("SC SSI")]
        ScSsi,

        /// <summary>
        /// As 'SC' encoders with pseudo servo commutation signals
        /// </summary>
        [Description("SC Servo")]
        ScServo,

        /// <summary>
        /// Bi-directional 'Clock' and 'Data' signals
        /// </summary>
        [Description("BiSS")]
        BiSs,

        /// <summary>
        /// Two pole, 50Hz referenced resolver
        /// </summary>
        [Description("Resolver")]
        Resolver,

        /// <summary>
        /// Separate speed and position Sincos encoders
        /// </summary>
        [Description("SC SC")]
        ScSc,

        /// <summary>
        /// Sincos providing commutation for an encoder provided elsewhere
        /// </summary>
        [Description("Commutation Only")]
        CommutationOnly,

        /// <summary>
        /// Bi-directional 'Clock' and 'Data' signals
        /// </summary>
        [Description("Safe EnDat")]
        SafeEnDat,
    }
}
