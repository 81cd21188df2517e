using System;
using FenveZa.Parameters.Values;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Parameters.Events
{
    /// <summary>
    /// The new value of a tool parameter whose value changed.
    /// </summary>
    public class ParameterValueChangedEventArgs : EventArgs
    {
        public ParameterValueChangedEventArgs(PValue newValue)
        {
            NewValue = newValue;
        }

        public PValue NewValue { get; private set; }
    }
}
