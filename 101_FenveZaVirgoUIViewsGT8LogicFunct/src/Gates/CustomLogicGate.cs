/*
 * Gate kind with the fixed id "CUSTOM" and a localized caption, adding nothing beyond the base.
 */
using FenveZa.Virgo.UI.Views.GT8.LogicFunction.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Gates
{
    public class CustomLogicGate : LogicGate
    {
        public CustomLogicGate()
            : base("CUSTOM", SR.GateCaptionCustom)
        {
        }
    }
}
