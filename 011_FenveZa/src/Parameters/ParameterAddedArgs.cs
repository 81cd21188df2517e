using System;
using System.Collections.Generic;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Raised for one added parameter (Parameter set) or for several (Parameters set).
    /// </summary>
    public class ParameterAddedArgs : EventArgs
    {
        public ParameterAddedArgs(IParameter parameter)
        {
            Parameter = parameter;
            Count = 1;
        }

        public ParameterAddedArgs(IEnumerable<IParameter> parameters, int count)
        {
            Parameters = parameters;
            Count = count;
        }

        public IParameter Parameter { get; }

        public IEnumerable<IParameter> Parameters { get; }

        public int Count { get; }
    }
}
