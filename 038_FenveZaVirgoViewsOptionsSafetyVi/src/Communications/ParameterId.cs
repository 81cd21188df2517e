/*
 * Holds a PValue together with the menu number and parameter number it belongs to; the constructor
 * sets all three and nothing shown changes them afterwards.
 */
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Communications
{
    public class ParameterId
    {
        public int MenuNumber { get; private set; }

        public int ParamNumber { get; private set; }

        public PValue Value { get; private set; }

        public ParameterId(int menuNumber, int paramNumber, PValue value)
        {
            MenuNumber = menuNumber;
            ParamNumber = paramNumber;
            Value = value;
        }
    }
}
