/*
 * Tool parameter identified by an enum key and comparable with other keyed parameters, with
 * settable variable limits and an Initialise step.
 */
#region

using System;

#endregion

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Parameters.Contracts
{
    public interface IKeyedToolParameter : IEquatable<IKeyedToolParameter>, IToolParameter
    {
        Enum ParameterKey { get; }

        double VariableMinimum { get; set; }

        double VariableMaximum { get; set; }

        void Initialise();
    }
}
