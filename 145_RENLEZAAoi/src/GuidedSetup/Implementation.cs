/*
 * Lists the drive implementations, and because Unknown comes first it equals 0 and is the default
 * value of the type.
 */
namespace RENLEZA.Aoi.GuidedSetup
{
    public enum Implementation
    {
        Unknown,
        PlcCm,
        F600,
        H300,
        S100,
        Newage
    }
}
