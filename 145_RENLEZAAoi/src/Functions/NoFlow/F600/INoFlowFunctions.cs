/*
 * Tries to calculate the no-flow detect threshold from a flag passed as a long, returning success
 * as a bool and the value through result.
 */
namespace RENLEZA.Aoi.Functions.NoFlow.F600
{
    public interface INoFlowFunctions
    {
        bool TryCalculateNoFlowDetectThresholdValue(long isSoftwareDetectionOfNoFlowRequired, out decimal result);
    }
}
