/*
 * Represents choosing no digital input: an unknown value, with the not-selected text as both
 * caption and tooltip. All are fixed at construction because the setters are private.
 */
using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.DigitalInputs
{
    public class NullDigitalInput : IDigitalInput
    {
        public NullDigitalInput()
        {
            Value = PValue.CreateUnknownPValue();
            Caption = SR.DigitalInputNotSelected;
            ToolTip = SR.DigitalInputNotSelected;
        }

        #region IDigitalInput Members
        public PValue Value { get; private set; }
        public string Caption { get; private set; }
        public string ToolTip { get; private set; }
        #endregion
    }
}
