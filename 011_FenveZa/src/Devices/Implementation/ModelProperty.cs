using FenveZa.Parameters.Values;
using FenveZa.Properties;
using System.ComponentModel;
using System.Globalization;

namespace FenveZa.Devices.Implementation
{
    /// <summary>
    /// Implementation of the <see cref="IConstantValueProperty"/> interface
    /// </summary>
    public class ModelProperty : IConstantValueProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelProperty"/> class.
        /// </summary>
        /// <param name="name"> The name of the property. </param>
        /// <param name="value"> The value of the property. </param>
        public ModelProperty(string name, PValue value)
        {
            this.Name = name;
            // A PValue with Precision 0 is typed Integer; any other precision is typed Decimal.
            this.Type = (value.Precision == 0) ? PropertyType.Integer : PropertyType.Decimal;
            this.Overridable = true;
            this.Overridden = false;
            this.Value = value;
            // Value and BaseValue start identical, and Reset returns Value to this starting point.
            this.BaseValue = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelProperty"/> class.
        /// Value as <see cref="string"/>
        /// </summary>
        /// <param name="name"> The name. </param>
        /// <param name="value"> The value. </param>
        public ModelProperty(string name, string value)
        {
            this.Name = name;
            // The type is chosen by the presence of '.' and not by whether parsing succeeds, so
            // "12.0" is Decimal and "12" is Integer. A null value throws here, outside the try.
            this.Type = (value.Contains(".")) ? PropertyType.Decimal : PropertyType.Integer;
            decimal newValue = 0.0m;
            try
            {
                // Text that cannot be parsed or is out of range leaves the value at 0. The
                // exception is swallowed.
                newValue = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
            }

            this.Overridable = true;
            this.Overridden = false;
            this.Value = new PValue(newValue);
            this.BaseValue = this.Value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelProperty"/> class.
        /// </summary>
        /// <param name="property"> The property. </param>
        public ModelProperty(IConstantValueProperty property)
        {
            // The Overridden flag and the current Value are copied as they are, not reset to
            // BaseValue.
            this.Name = property.Name;
            this.Type = property.Type;
            this.Overridable = property.Overridable;
            this.Overridden = property.Overridden;
            this.Value = property.Value;
            this.BaseValue = property.BaseValue;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public PropertyType Type { get; set; }

        /// <summary>
        /// Gets a value indicating whether value is overridable.
        /// </summary>
        public bool Overridable { get; set; }

        /// <summary>
        /// Gets a value indicating whether value is overridden.
        /// </summary>
        public bool Overridden { get; set; }

        /// <summary>
        /// Resets value to base state.
        /// </summary>
        public void Reset()
        {
            this.Value = this.BaseValue;
            this.Overridden = false;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public PValue Value { get; set; }

        /// <summary>
        /// Gets the base value.
        /// </summary>
        public PValue BaseValue { get; set; }

        /// <summary>
        /// Occurs when a properties value has updated.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are discarded, so subscribers are never notified of changes.
            add
            {
                // do nothing
            }

            remove
            {
                // do nothing
            }
        }
    }
}
