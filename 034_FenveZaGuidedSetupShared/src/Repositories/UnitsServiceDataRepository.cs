/*
 * Lazily parses the encoder CPR calculation type map from a JSON resource and caches it in a
 * static field, so every instance reuses the first result.
 */
using FenveZa.GuidedSetup.Shared.DataModel;
using Newtonsoft.Json;
using FenveZa.GuidedSetup.Shared.Properties;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public class UnitsServiceDataRepository : IUnitsServiceDataRepository
    {
        private static List<EncoderCprCalculationTypeMap> EncoderCprCalculationTypeMap;

        public IEnumerable<EncoderCprCalculationTypeMap> GetEncoderCprCalculationTypeMap()
        {
            return EncoderCprCalculationTypeMap ?? (EncoderCprCalculationTypeMap =
            JsonConvert.DeserializeObject<List<EncoderCprCalculationTypeMap>>(Resources.EncoderCprCalculationTypeMap));
        }
    }
}
