/*
 * Data source returning a sequence of Rtmoe parameter value pointer maps.
 */
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.DataModel;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public interface IRtmoeDataRepository
    {
        IEnumerable<IRtmoeParameterValuePointerMap> GetRtmoeParameterValuePointerMap();
    }
}
