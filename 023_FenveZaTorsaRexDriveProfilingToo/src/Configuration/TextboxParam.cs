using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.TorsaRex.DriveProfilingTool.Configuration
{
    /// <summary>
    /// A numeric input of the tool (bound to a text box): its value is held within Minimum and
    /// Maximum and rounded to the given number of decimal places; Default is what LoadDefault
    /// restores.
    /// </summary>
    public class TextboxParam : INotifyPropertyChanged
    {
        private readonly int _valueRounding;
        private double _value;

        public TextboxParam(int vrnd)
        {
            _valueRounding = vrnd;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double Minimum { get; set; }

        public double Maximum { get; set; } = double.MaxValue;

        public double Default { get; set; }

        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = Math.Round(Math.Max(Minimum, Math.Min(Maximum, value)), _valueRounding);
                NotifyPropertyChanged();
            }
        }

        public void LoadDefault()
        {
            Value = Default;
        }

        public static explicit operator double(TextboxParam param)
        {
            return param.Value;
        }

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
