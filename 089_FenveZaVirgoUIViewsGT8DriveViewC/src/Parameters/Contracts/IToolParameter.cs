using System;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts
{
    /// <summary>
    /// A drive parameter as a tool view shows it: a value-changed event, an extended tooltip and a
    /// validity check against the view that uses it.
    /// </summary>
    public interface IToolParameter : IParameter
    {
        event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        object ExtendedToolTip { get; }

        UiValidStatus CheckParameterState(object checkObject);

        void RaiseParameterValueChanged();
    }
}
