
namespace FenveZa.GuidedSetup.PumpAndFlow.Functions.NoFlow
{
    /// <summary>
    /// Provides no flow specific functionality. 
    /// </summary>
    public interface INoFlowFunctions
    {
        /// <summary>
        /// Attempt to calculate no flow detect threshold. 
        /// </summary>
        /// <param name="isSoftwareDetectionOfNoFlowRequired">IS_No_Flow_Detect_Reqd value</param>
        /// <param name="result">Calculated value</param>
        bool TryCalculateNoFlowDetectThresholdValue(long isSoftwareDetectionOfNoFlowRequired, out decimal result);
    }
}
