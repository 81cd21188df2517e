/*
 * Lists encoder types with explicit values from -1 for None up to 20. The Alt entries at 18 to 20
 * are values separate from EnDat at 8, Ssi at 10 and BiSs at 13.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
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
        Sc = 6,
        ScHiper = 7,
        EnDat = 8,
        ScEnDat = 9,
        Ssi = 10,
        ScSsi = 11,
        ScServo = 12,
        BiSs = 13,
        Resolver = 14,
        ScSc = 15,
        CommOnly = 16,
        ScBiSs = 17,
        EnDatAlt = 18,
        SSIAlt = 19,
        BiSSAlt = 20,
    }
}
