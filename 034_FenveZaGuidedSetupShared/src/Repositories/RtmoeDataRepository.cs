/*
 * Lazily loads and caches, in a static field shared by all instances, the list of parameter value
 * pointer maps stored as JSON in the resources.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Properties;
using Newtonsoft.Json;

namespace FenveZa.GuidedSetup.Shared.Repositories
{
    public class RtmoeDataRepository : IRtmoeDataRepository
    {
        private static List<IRtmoeParameterValuePointerMap> RtmoeParameterValuePointerMap;

        public IEnumerable<IRtmoeParameterValuePointerMap> GetRtmoeParameterValuePointerMap()
        {
            // Deserializes into the concrete type and copies into an interface-typed list, because
            // a List of the class cannot be assigned to a List of the interface.
            return RtmoeParameterValuePointerMap ??
                (RtmoeParameterValuePointerMap = new List<IRtmoeParameterValuePointerMap>(
                JsonConvert.DeserializeObject<List<RtmoeParameterValuePointerMap>>(Resources.RtmoeParameterValuePointerMap)
                    ));
        }
    }
}
