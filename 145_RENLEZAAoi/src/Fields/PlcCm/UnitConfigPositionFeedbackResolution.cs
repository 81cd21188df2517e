/*
 * Holds the single P1 normalisation turns field for position feedback resolution.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum UnitConfigPositionFeedbackResolution
    {
        P1NormalisationTurns,
    }
}
