/*
 * Holds one named text value together with the base text it started from, and tracks whether the
 * current text differs from that base. Changing Value recomputes Overridden and notifies listeners
 * through PropertyChanged, and Reset restores the base text. Overridable is only stored for
 * callers such as Parameter to check; this class does not enforce it.
 */
namespace FenveZa.Parameters.ParameterFile
{
    using Properties;
    using System;
    using System.ComponentModel;

    public sealed class TextProperty : IStringProperty, INotifyPropertyChanged
    {
        private string _value;
        private bool _overridden;
        private readonly string _baseValue;

        /// <summary>
        /// The base text stays null here, so setting any non-empty value marks the property
        /// overridden.
        /// </summary>
        public TextProperty()
        {
            this._value = string.Empty;
        }

        public TextProperty(PropertyType type, string name, string value, bool overridable)
        {
            this.Type = type;
            this.Name = name;
            this._baseValue = value;
            this._value = value;
            this.Overridable = overridable;
        }

        /// <summary>
        /// Copies the source's overridden flag as stored instead of recomputing it from the two
        /// texts.
        /// </summary>
        public TextProperty(IStringProperty prop)
        {
            this.Type = prop.Type;
            this.Name = prop.Name;
            this._baseValue = prop.BaseValue;
            this._value = prop.Value;
            this.Overridable = prop.Overridable;
            this._overridden = prop.Overridden;
        }

        public string BaseValue => this._baseValue;

        public string Value
        {
            get => this._value;
            set
            {
                // Assigning the current text does nothing, so no events fire.
                if (this._value == value)
                {
                    return;
                }

                this._value = value;
                this._overridden = this._value != this._baseValue;
                this.RaisePropertyChanged("Value");
                this.RaisePropertyChanged("Overridden");
            }
        }

        public string Name { get; set; }

        public bool Overridable { get; set; }

        public bool Overridden => this._overridden;

        public void Reset()
        {
            if (!this._overridden)
            {
                return;
            }

            this.Value = this._baseValue;
            this._overridden = false;
            this.RaisePropertyChanged("Value");
            this.RaisePropertyChanged("Overridden");
        }

        public PropertyType Type { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
