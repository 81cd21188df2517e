using System;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Parameters
{
    /// <summary>
    /// The value of a movement: a drive parameter, or the parameter of the profile a selection points at.
    /// </summary>
    public interface IMovementParameter
    {
        string Name { get; }

        string Caption { get; }

        int ValueAsInt { get; }

        event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;
    }
}
