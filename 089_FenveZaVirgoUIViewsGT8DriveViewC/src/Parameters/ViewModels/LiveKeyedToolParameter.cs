/*
 * Keyed parameter with no local edit copy. The constructor calls SetMonitoring with true for the
 * data and listens to its own PropertyChanged. Whenever Value changes, it re-raises the
 * parameter-value event with the new value.
 */
using System;
using System.ComponentModel;
using FenveZa.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.ViewModels
{
    public abstract class LiveKeyedToolParameter : KeyedToolParameter
    {
        protected LiveKeyedToolParameter(Enum parameterKey, int menu, int parameter, IParameters data) : base(parameterKey, menu, parameter, data)
        {
            SetMonitoring(data, true);
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                var parameter = (IParameter)sender;
                RaiseParameterValueChanged(parameter.Value);
            }
        }
    }
}
