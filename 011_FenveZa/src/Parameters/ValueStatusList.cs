using System.Collections.Generic;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// The status of each write of a block write, in request order, with the status of the
    /// request as a whole.
    /// </summary>
    public class ValueStatusList : List<ValueStatus>
    {
        public ValueStatusList(ValueStatus overallStatus, IEnumerable<ValueStatus> statuses) : base(statuses ?? new ValueStatus[0])
        {
            OverallStatus = overallStatus;
        }

        public ValueStatus OverallStatus { get; set; }

        /// <summary>
        /// True when every status in the list is a success.
        /// </summary>
        public bool AllOk => TrueForAll(PValue.IsValueStatusOk);
    }
}
