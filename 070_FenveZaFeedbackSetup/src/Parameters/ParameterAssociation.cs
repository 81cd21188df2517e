using System;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.FeedbackSetup.Parameters
{
    /// <summary>
    /// Joins a drive parameter to a property of a device record (by the property's name): the parameter takes the
    /// property's value, or the property the parameter's. Optional converters turn one value into the other; without
    /// them numbers and flags go through decimal.
    /// </summary>
    public class ParameterAssociation
    {
        private readonly Func<object, PValue> _toParameterValue;
        private readonly Func<PValue, Type, object> _toPropertyValue;

        public ParameterAssociation(IParameter parameter, string propertyName, Func<object, PValue> toParameterValue, Func<PValue, Type, object> toPropertyValue)
        {
            Parameter = parameter;
            PropertyName = propertyName;
            _toParameterValue = toParameterValue;
            _toPropertyValue = toPropertyValue;
        }

        public IParameter Parameter { get; }

        public string PropertyName { get; }

        /// <summary>Writes the record's property value to the parameter; a missing property or null value writes nothing.</summary>
        public void SetParameterValueFromObject(object source)
        {
            var value = source?.GetType().GetProperty(PropertyName)?.GetValue(source);
            if (Parameter == null || value == null) return;

            Parameter.Value = _toParameterValue?.Invoke(value) ?? new PValue(Convert.ToDecimal(value));
        }

        /// <summary>Sets the record's property from the parameter's value; a missing or read-only property is left alone.</summary>
        public void SetObjectPropertyFromParameter(object target)
        {
            var property = target?.GetType().GetProperty(PropertyName);
            if (Parameter == null || property == null || !property.CanWrite) return;

            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            var value = _toPropertyValue != null
                ? _toPropertyValue(Parameter.Value, type)
                : type.IsEnum ? System.Enum.ToObject(type, Parameter.Value.AsInt) : Convert.ChangeType(Parameter.Value.AsDecimal, type);
            property.SetValue(target, value);
        }
    }
}
