using System.Collections.Generic;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// The block value members of the wrapper, which the part lacked: passed to the wrapped menu.
    /// </summary>
    internal partial class MenuParametersWrapper
    {
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            return _menu.SetValues(parametersAndValues);
        }

        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            return _menu.GetValues(parameters);
        }

        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            return _menu.RequestValues(parameters);
        }
    }
}
