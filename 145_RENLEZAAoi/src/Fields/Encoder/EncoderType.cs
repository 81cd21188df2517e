/*
 * Lists encoder device types with explicit values from None at -1 up to 20, so stored numbers map
 * directly to members.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    public enum EncoderType
    {
        None = -1,
        Ab   =  0,
        Fd   =  1,
        Fr   =  2,

        AbServo   =  3,
        FdServo   =  4,
        FrServo   =  5,

        Sc   =  6,
        ScHiper = 7,

        EnDat    =  8,
        ScEnDat  =  9,

        Ssi      = 10,
        ScSsi    = 11,

        ScServo  = 12,

        BiSs     = 13,

        Resolver = 14,

        ScSc = 15,

        CommOnly = 16,

        ScBiSs = 17,

        /// <summary>
        /// The three Alt members take the highest values, 18 to 20.
        /// </summary>
        EnDatAlt = 18,
        SSIAlt = 19,
        BiSSAlt = 20
    }
}
