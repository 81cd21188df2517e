/*
 * Encoder kinds with explicit integer values: None is -1 and the others run from 0 to 16.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Enums
{
    public enum EncoderType
    {
        None = -1,
        Ab = 0,
        Fd = 1,
        Fr = 2,
        AbServo = 3,
        FdServo = 4,
        FrServo = 5,
        SinCos = 6,
        ScHiper = 7,
        EnDat = 8,
        ScEnDat = 9,
        Ssi = 10,
        Scssi = 11,
        ScServo = 12,
        BiSs = 13,
        Resolver = 14,
        Scsc = 15,
        CommOnly = 16
    }
}
