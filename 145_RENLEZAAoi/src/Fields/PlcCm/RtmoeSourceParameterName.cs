/*
 * Names the P1, P2 and plain normalised position source parameters for Rtmoe.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum RtmoeSourceParameterName
    {
        P1NormPosition,
        P2NormPosition,
        NormPosition
    }
}
