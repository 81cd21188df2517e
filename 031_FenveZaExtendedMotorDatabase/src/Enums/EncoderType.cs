/*
 * Lists encoder types as plain sequential integers, not flags, with a Description text on each
 * member.
 */
using System.ComponentModel;

namespace FenveZa.ExtendedMotorDatabase.Enums
{
    /// <summary>
    /// The different types of encoder types. These are also the encoder types supported by Digitax HD and related drives.
    /// </summary>
    public enum EncoderType
    {
#pragma warning disable SA1602
        /// <summary>
        /// -1 keeps None outside the 0 to 23 run used by the real types.
        /// </summary>
        [Description("None")]
        None = -1,
        /// <summary>
        /// Every value is explicit and each number from 0 to 23 is used once, so reordering members
        /// does not change them.
        /// </summary>
        [Description("AB")]
        Ab = 0,
        [Description("FD")]
        Fd = 1,
        [Description("FR")]
        Fr = 2,
        [Description("AB Servo")]
        AbServo = 3,
        [Description("FD Servo")]
        FdServo = 4,
        [Description("FR Servo")]
        FrServo = 5,
        /// <summary>
        /// The Description text here differs from the member name, so looking up by description and
        /// by name gives different strings.
        /// </summary>
        [Description("SC")]
        SinCos = 6,
        [Description("SC Hiperface")]
        ScHiper = 7,
        [Description("EnDat")]
        EnDat = 8,
        [Description("SC EnDat")]
        ScEnDat = 9,
        [Description("SSI")]
        Ssi = 10,
        [Description("SC SSI")]
        Scssi = 11,
        [Description("SC Servo")]
        ScServo = 12,
        [Description("BiSS")]
        BiSs = 13,
        [Description("Resolver")]
        Resolver = 14,
        [Description("SC SC")]
        Scsc = 15,
        [Description("Commutation Only")]
        CommOnly = 16,
        [Description("SC BiSS")]
        ScBiSs = 17,
        [Description("EnDat Alt")]
        EnDatAlt = 18,
        [Description("SSI Alt")]
        SsiAlt = 19,
        [Description("BiSS Alt")]
        BiSsAlt = 20,
        [Description("EnDat 3")]
        EnDat3 = 21,
        [Description("SMART-ABS")]
        SmartAbs = 22,
        /// <summary>
        /// Highest value, 23.
        /// </summary>
        [Description("Sankyo")]
        Sankyo = 23
#pragma warning restore SA1602
    }
}
