using System;
using System.ComponentModel;

namespace FenveZa.TorsaRex.USBMouseGatewayTool
{
    /// <summary>
    /// Backing model for a numeric text box. The Text setter is the only place that updates _Value,
    /// which keeps the text and the value in step.
    /// </summary>
    public class TextBoxData : INotifyPropertyChanged
    {
        #region Constructors and Fields
        public TextBoxData(double InitialValue, double Min, double Max, int DecimalPlaces)
        {
            // The "N" format adds group separators, e.g. 1234.5 with 2 places gives "1,234.50" in
            // en-US. Double.TryParse accepts these back by default.
            _text = InitialValue.ToString("N" + DecimalPlaces.ToString());  // convert the initial value to the required text string
            _Minimum = Min;
            _Maximum = Max;
            if (DecimalPlaces < 0) _decimalPlaces = 0;  // check the number of decimal places value is valid
            else if (DecimalPlaces > 10) _decimalPlaces = 10;
            else _decimalPlaces = DecimalPlaces;
            _doubleType = true;
            Text = _text;   // set the value from the initial text so the two start in step
        }
        
        public TextBoxData(int InitialValue, int Min, int Max)
        {
            _Minimum = Min;
            _Maximum = Max;
            _text = InitialValue.ToString();    // convert the initial value to the required text string
            _doubleType = false;
            Text = _text;   // set the value from the initial text so the two start in step
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public double Value
        {
            get { return _Value; }
            set
            {
                // Going through Text applies the same clamping and rounding as typed input.
                Text = value.ToString();
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (Double.TryParse(value, out double result))  // if the new text converts to a number...
                {
                    if (result < _Minimum) result = _Minimum;   // make sure the number is within the range of this TextBox
                    else if (result > _Maximum) result = _Maximum;
                } else
                {                                           // if the new text does not convert to a number...
                    // Empty or unparseable text resets to the minimum rather than keeping the
                    // previous value.
                    result = _Minimum;                      // ...always take the minimum value onto the display
                }
                if (_doubleType)
                {
                    // This truncates toward zero instead of rounding. With 2 places, 3.149 becomes
                    // 3.14 and -3.149 becomes -3.14.
                    decimal factor = (decimal)Math.Pow(10, _decimalPlaces); // calculate the double value from the decimal string
                    decimal temp = Math.Truncate(factor * (decimal)result);
                    _Value = (double)(temp / factor);
                } else _Value = Math.Round(result, MidpointRounding.AwayFromZero);
                
                if (_doubleType) _text = _Value.ToString("N" + _decimalPlaces.ToString());  // convert the new value back to an accurate text string
                else _text = _Value.ToString();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Text"));
            }
        }

        private string _text;
        private readonly double _Maximum;
        private readonly double _Minimum;
        private double _Value;
        private readonly int _decimalPlaces;
        private readonly bool _doubleType;
        #endregion
    }
}
