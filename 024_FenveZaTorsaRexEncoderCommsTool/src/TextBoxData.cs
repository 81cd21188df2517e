/*
 * Backs a numeric text box. Typed text is parsed, clamped to a minimum and maximum, reduced to a
 * fixed number of decimals or to a whole number, and written back as formatted text. Both
 * constructors push their starting value through the Text setter, and setting Value also goes via
 * text, so every value obeys the same rules.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    public class TextBoxData : INotifyPropertyChanged
    {
        private string _text;
        private readonly double _Maximum, _Minimum;
        private double _Value;
        private readonly int _decimalPlaces;
        private readonly bool _doubleType;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public TextBoxData(double InitialValue, double Min, double Max, int DecimalPlaces)
        {
            _text = InitialValue.ToString("N"+DecimalPlaces.ToString());

            _Minimum = Min;
            _Maximum = Max;
   
            // Decimal places are held to 0–10. The initial text above uses the raw count, but the
            // setter call below reformats it.
            if (DecimalPlaces < 0)
            { _decimalPlaces = 0; }
            else if (DecimalPlaces > 10)
            { _decimalPlaces = 10; }
            else
            { _decimalPlaces = DecimalPlaces; }

            _doubleType = true;
            Text = _text;
        }

        public TextBoxData(int InitialValue, int Min, int Max)
        {
            _Minimum = Min;
            _Maximum = Max;

            _text = InitialValue.ToString();

            _doubleType = false;
            Text = _text;
        }

        public double Value { get => _Value; set => Text = value.ToString(); }

        public string Text
        {

            get => _text;

            set
            {
                // Unparsable text falls back to the minimum instead of keeping the previous value.
                if (double.TryParse(value, out double ValueString))
                {
                    if (ValueString < _Minimum)
                    { ValueString = _Minimum; }
                    else if (ValueString > _Maximum)
                    { ValueString = _Maximum; }
                }
                else
                {
                    ValueString = _Minimum;
                }


                if (_doubleType)
                {
                    // Decimal mode truncates toward zero: with 2 places, 3.14159 becomes 314.159,
                    // which truncates to 314, giving 3.14; likewise -1.239 gives -1.23.
                    decimal Power = (decimal)Math.Pow(10, _decimalPlaces);
                    decimal Trunc = Math.Truncate(Power * (decimal)ValueString);

                    _Value = (double)(Trunc / Power);
                }
                else
                {
                    // Whole-number mode rounds halves away from zero, so 2.5 becomes 3 and -2.5
                    // becomes -3.
                    _Value = Math.Round(ValueString, MidpointRounding.AwayFromZero);
                }



                // "N" formatting adds group separators, e.g. "1,234.50" in a culture that groups
                // with commas. double.TryParse accepts those separators, so the text parses again.
                if (_doubleType)
                { _text = _Value.ToString("N" + _decimalPlaces.ToString()); }
                else
                { _text = _Value.ToString(); }

                NotifyPropertyChanged("Text");
            }
        }
    }
}
