/*
 * Works out the no-flow detect threshold. It fails when the threshold or band parameter is
 * missing, or when the detection choice is neither 0 nor 1. Choice 0 gives 0. Choice 1 takes the
 * largest calculation value plus the band, capped at the threshold's maximum.
 */
using System.Linq;
using RENLEZA.Aoi.Fields.F600.NoFlow;
using FenveZa.Parameters;
using RENLEZA.Aoi.Repositories;
using Math = System.Math;

namespace RENLEZA.Aoi.Functions.NoFlow.F600
{
    public class NoFlowFunctions : INoFlowFunctions
    {

        private readonly ICachedParameterRepository _cachedParameterRepository;

        public NoFlowFunctions(ICachedParameterRepository cachedParameterRepository)
        {
            _cachedParameterRepository = cachedParameterRepository;
        }

        public bool TryCalculateNoFlowDetectThresholdValue(long isSoftwareDetectionOfNoFlowRequired,
            out decimal result)
        {
            // Defaults
            result = 0;
            // Both parameters are required whatever the choice, so a missing one fails even choice
            // 0.
            var threshold = _cachedParameterRepository.Parameter(NoFlowStopSystemField.CmdqNoFlowDetectThreshold);
            var band = _cachedParameterRepository.Parameter(NoFlowStopSystemField.CmdqNoFlowDetectBand);

            if (threshold == null)
            {
                return false;
            }

            if (band == null)
            {
                return false;
            }

            // No software detection required, value doesn't matter.
            if (isSoftwareDetectionOfNoFlowRequired == 0)
            {
                result = 0;
                return true;
            }

            // Max value + band.
            if (isSoftwareDetectionOfNoFlowRequired == 1)
            {
                // Missing calculation parameters count as 0. With values 10 and 25 and a band of
                // 5, this gives 30.
                var maxValue = _cachedParameterRepository.Parameters<NoFlowStopSystemCalculations>()
                    .Select(p => p?.Value.AsDecimal ?? 0)
                    .Max() + band.Value.AsDecimal;

                // With a threshold maximum of 28, the 30 above is reduced to 28.
                result = Math.Min(maxValue, threshold.Maximum.AsDecimal);

                return true;
            }

            return false;
        }
    }
}
