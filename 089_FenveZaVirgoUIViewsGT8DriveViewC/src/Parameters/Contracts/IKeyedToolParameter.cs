/*
 * Describes a tool parameter keyed by an enum value, comparable with other keyed parameters, with
 * settable minimum and maximum bounds and an initialise step.
 */
using System;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts
{
    public interface IKeyedToolParameter : IEquatable<IKeyedToolParameter>, IToolParameter
    {
        Enum ParameterKey { get; }
        double VariableMinimum { get; set; }
        double VariableMaximum { get; set; }

        void Initialise();
    }
}
