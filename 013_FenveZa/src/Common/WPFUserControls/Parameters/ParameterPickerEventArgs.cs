/*
 * Event data that carries one picker parameter, which is set in the constructor and read-only
 * afterwards.
 */
using System;

namespace FenveZa.Common.WPFUserControls.Parameters
{
    public class ParameterPickerEventArgs : EventArgs
    {
        public IPickerParameter Parameter { get; }

        public ParameterPickerEventArgs(IPickerParameter parameter)
        {
            Parameter = parameter;
        }
    }
}
