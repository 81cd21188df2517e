/*
 * Turns a device object, usually a parameter, into a performance-tuning node that has a caption
 * and a value model. The caption comes from an override keyed by the parameter name, falling back
 * to the parameter's own caption. The value model is produced by the static Create factory, and
 * changes inside that value model are raised again as a change of Value.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Collections.Generic;
using FenveZa.Setup.Settings;
using FenveZa.Devices;

namespace FenveZa.Setup.Tuning.Performance
{
    public class ConfigModel : PerformanceModel
    {

        private ConfigValueModel _value;
        private string _errorCaption;

        /// <summary>
        /// This factory is shared by every instance and is called unguarded by the constructor, so
        /// it must be assigned before any ConfigModel is built.
        /// </summary>
        public static CreateConfigValueDelegate Create { get; set; }

        public override string Caption { get; }

        public string ErrorCaption
        {
            get => _errorCaption;
            set
            {
                if (value == _errorCaption)
                    return;
                _errorCaption = value;
                OnPropertyChanged(nameof(ErrorCaption));
            }
        }

        public string Unit { get; set; }

        public object BaseObject { get; }

        public ConfigValueModel Value
        {
            get => _value;
            private set
            {
                if (Equals(value, _value))
                    return;
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public ConfigModel(object obj, IDictionary<string, string> overrides)
        {
            BaseObject = obj;

            /* Override the caption, this is merely so we can generalise the UI a little */
            if (BaseObject is IParameter parameter)
            {
                // Caption stays null when the wrapped object is not an IParameter.
                Caption = LookupCaptionForOverride(parameter, overrides);
            }

            Value = Create(this);

            if (Value != null)
                Value.PropertyChanged += (sender, args) => OnPropertyChanged(nameof(Value));
        }

        private static string LookupCaptionForOverride(IParameter parameter, IDictionary<string, string> overridesDictionary = null)
        {
            // An override takes precedence, e.g. overrides {"Speed": "Max speed"} give a parameter
            // named "Speed" the caption "Max speed".
            if (overridesDictionary != null && overridesDictionary.TryGetValue(parameter.Name, out var caption))
                return caption;

            return parameter?.Caption ?? string.Empty;
        }
    }

    public abstract class ConfigValueModel : PerformanceModel
    {

        public ConfigModel Parent { get; }

        protected ConfigValueModel(ConfigModel parent)
        {
            Parent = parent;
        }

        public abstract PValue Value { get; set; }
    }
}
