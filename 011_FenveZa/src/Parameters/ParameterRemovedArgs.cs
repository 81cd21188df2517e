/*
 * Event data carrying the removed parameter, which is set once at construction.
 */
using System;

namespace FenveZa.Parameters
{
    public class ParameterRemovedArgs : EventArgs
    {
        public ParameterRemovedArgs(IParameter parameter)
        {
            Parameter = parameter;
        }

        public IParameter Parameter { get; }
    }
}
