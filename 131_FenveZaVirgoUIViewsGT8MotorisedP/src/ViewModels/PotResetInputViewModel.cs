/*
 * Reset input: a fixed caption, reset icons for both states and the MotorisedPotReset parameter
 * name. The main view model picks this input out to show a reset warning while its parameter is
 * true.
 */
using FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.ViewModels
{
    public class PotResetInputViewModel : PotInputViewModel
    {
        public override string Caption
        {
            get { return SR.MotorisedPotResetCaption; }
        }

        public override string DisableIconPath
        {
            get { return "/Images/Reset_Disabled.png"; }
        }

        public override string EnableIconPath
        {
            get { return "/Images/Reset.png"; }
        }

        internal override string PotInputParameterName
        {
            get { return "MotorisedPotReset"; }
        }
    }
}
