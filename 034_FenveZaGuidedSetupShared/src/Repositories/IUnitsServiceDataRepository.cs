/*
 * Data source returning the encoder Cpr calculation type maps as a sequence.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.DataModel;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public interface IUnitsServiceDataRepository
    {
        IEnumerable<EncoderCprCalculationTypeMap> GetEncoderCprCalculationTypeMap();
    }
}
