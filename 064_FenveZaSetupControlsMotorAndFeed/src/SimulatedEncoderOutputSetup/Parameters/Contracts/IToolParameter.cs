/*
 * Extends IParameter with a ParameterValueChanged event that callers can raise on demand, an
 * extended tooltip object, and a check that returns a UI validity status for any supplied object.
 */
#region

using System;
using FenveZa.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Parameters.Events;

#endregion

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Parameters.Contracts
{
    public interface IToolParameter : IParameter
    {
        event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        object ExtendedToolTip { get; }

        FenveZa.Parameters.UiValidStatus CheckParameterState(object checkObject);

        void RaiseParameterValueChanged();
    }
}
