/*
 * Adds an enum key and an adjustable minimum and maximum to a tool parameter. The key indexes the
 * parameter in KeyedToolParameterCollection and is the only thing Equals compares. VariableMinimum
 * and VariableMaximum stay at zero until Initialise copies the parameter's Minimum and Maximum
 * into them. Each raises a property change only when its value actually differs.
 */
using System;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.ViewModels
{
    public abstract class KeyedToolParameter : ToolParameter, IKeyedToolParameter
    {
        private readonly Enum _parameterKey;
        private double _variableMinimum;
        private double _variableMaximum;

        protected KeyedToolParameter(Enum parameterKey, int menu, int parameter, IParameters data) : base(menu, parameter, data)
        {
            _parameterKey = parameterKey;
        }

        public Enum ParameterKey
        {
            get
            {
                return _parameterKey;
            }
        }

        public double VariableMinimum
        {
            get
            {
                return _variableMinimum;
            }
            set
            {
                // double.Equals treats NaN as equal to NaN, so assigning NaN twice raises only one
                // notification.
                if (!_variableMinimum.Equals(value))
                {
                    _variableMinimum = value;
                    RaisePropertyChanged(nameof(VariableMinimum));
                }
            }
        }

        public double VariableMaximum
        {
            get
            {
                return _variableMaximum;
            }
            set
            {
                if (!_variableMaximum.Equals(value))
                {
                    _variableMaximum = value;
                    RaisePropertyChanged(nameof(VariableMaximum));
                }
            }
        }

        public virtual void Initialise()
        {
            VariableMinimum = (double)Minimum;
            VariableMaximum = (double)Maximum;
        }

        public void RaiseParameterValueChanged()
        {
            RaiseParameterValueChanged(Value);
        }

        /// <summary>
        /// Two parameters with the same key are equal even when their menus, values or data differ.
        /// </summary>
        public bool Equals(IKeyedToolParameter other)
        {
            return ParameterKey.Equals(other.ParameterKey);
        }
    }
}
