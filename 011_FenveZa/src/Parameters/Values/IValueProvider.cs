/*
 * Reads, requests and writes parameter values by menu and parameter number, one at a time or in
 * batches. Get calls return the value directly. Request calls return only a bool, so any value
 * they yield must come back through ParameterValueReturn or ParameterValuesReturn. Set calls
 * report a ValueStatus for each write. GetSlotValueProvider returns another provider for the given
 * slot number.
 */
using System.Collections.Generic;

namespace FenveZa.Parameters.Values
{
    public interface IValueProvider
    {
        bool State { get; }

        PValue GetValue(int menuNumber, int parameterNumber);
        ValueList GetValues(IEnumerable<ParameterNumber> parameters);

        bool RequestValue(int menuNumber, int parameterNumber);
        bool RequestValues(IEnumerable<ParameterNumber> parameters);

        ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value);
        ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> parametersAndValues);

        IValueProvider GetSlotValueProvider(int slotNumber);

        event ParameterValueRequest ParameterValueReturn;
        event ParameterValuesRequest ParameterValuesReturn;
    }
}
