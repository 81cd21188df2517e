/*
 * Holds a named string setting that reads its base value until an override is stored. Assignments
 * are kept only when the property is overridable, and a value equal to the base clears the
 * override flag. Each accepted change raises PropertyChanged for Overridden and Value, and Reset
 * returns an overridden property to its base.
 */
using System.ComponentModel;
using FenveZa.Properties;

namespace FenveZa.Parameters
{
    public class StringProperty: IStringProperty
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _value;
        /// <summary>
        /// Leaves BaseValue null and Overridable false, so Value reads null and every assignment is
        /// dropped.
        /// </summary>
        public StringProperty()
        {
            _value = string.Empty;
        }
        public StringProperty(IStringProperty property)
        {
            BaseValue = property.BaseValue;
            Overridable= property.Overridable;
            Overridden= property.Overridden;
            Name= property.Name;
            Type= property.Type;
            // Copying the source's Value means a non-overridden source stores its base in the
            // private field.
            _value = property.Value;
      }
        public StringProperty(PropertyType type, string name, string value, bool overridable)
        {
            BaseValue = value;
            Overridable = overridable;
            Overridden = false;
            Name = name;
            Type = type;
            _value = value;
        }

        public string BaseValue { get;}
        public bool Overridable { get; }
        public bool Overridden { get; private set;}

        public string Name { get;}

        public PropertyType Type { get;}

        public string Value {
            get {
                if(!Overridden) {
                    return BaseValue;
                } else {
                    return _value;
                }
            }
            set {
                // Compares with the stored override, not the visible value; with base "a", setting
                // "b" overrides, then setting "a" stores "a" and clears Overridden.
                if(_value == value) {
                    return;
                }

                if(Overridable) {
                    _value = value;
                    Overridden = (value != BaseValue);
                    RaisePropertyChanged("Overridden");
                    RaisePropertyChanged("Value");
                }
            }
        }

        private void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void Reset() {
            if (!Overridden) {
                return;
            } else {
                Value = BaseValue;
                Overridden = false;

                RaisePropertyChanged("Value");
                RaisePropertyChanged("Overridden");
            }
        }

    }

 }
