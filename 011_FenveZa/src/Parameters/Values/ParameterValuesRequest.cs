/*
 * Callback signature that delivers a batch of values keyed by ParameterNumber.
 */
using System.Collections.Generic;

namespace FenveZa.Parameters.Values
{
    public delegate void ParameterValuesRequest(IDictionary<ParameterNumber, PValue> results);
}
