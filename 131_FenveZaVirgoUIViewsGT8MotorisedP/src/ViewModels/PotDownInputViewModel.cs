/*
 * Pot-down input: a fixed caption, minus icons for the disabled and enabled states, and the name
 * of the MotorisedPotDown parameter, all returned as constant values.
 */
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels
{
    public class PotDownInputViewModel : PotInputViewModel
    {
        public override string Caption
        {
            get { return SR.MotorisedPotDownCaption; }
        }

        public override string DisableIconPath
        {
            get { return "/Images/Minus_Disabled.png"; }
        }

        public override string EnableIconPath
        {
            get { return "/Images/Minus.png"; }
        }

        internal override string PotInputParameterName
        {
            get { return "MotorisedPotDown"; }
        }
    }
}
