using System.Collections.Generic;
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Values read in one block request, in request order, with the status of the request as a
    /// whole.
    /// </summary>
    public class ValueList : List<PValue>
    {
        public ValueList(int capacity) : this(ValueStatus.Ok, capacity)
        {
        }

        public ValueList(ValueStatus overallStatus) : this(overallStatus, 0)
        {
        }

        public ValueList(ValueStatus overallStatus, int capacity) : base(capacity)
        {
            OverallStatus = overallStatus;
        }

        public ValueStatus OverallStatus { get; set; }
    }
}
