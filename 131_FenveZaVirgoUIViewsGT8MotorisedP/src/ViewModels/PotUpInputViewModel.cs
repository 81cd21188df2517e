/*
 * Pot-up input: a fixed caption, plus icons for the disabled and enabled states, and the
 * MotorisedPotUp parameter name. It differs from the down and reset inputs only in these constant
 * values.
 */
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels
{
    public class PotUpInputViewModel : PotInputViewModel
    {
        #region Properties
        public override string Caption
        {
            get { return SR.MotorisedPotUpCaption; }
        }

        public override string DisableIconPath
        {
            get { return "/Images/Plus_Disabled.png"; }
        }

        public override string EnableIconPath
        {
            get { return "/Images/Plus.png"; }
        }
        
        internal override string PotInputParameterName
        {
            get { return "MotorisedPotUp"; }
        }
        #endregion
    }
}
