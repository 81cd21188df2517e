/*
 * Adds no behaviour of its own to OptionStatusViewModelBase.
 */
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;

namespace FenveZa.Virgo.Views.Options.MCi210Views.ViewModels
{
    public class OptionStatusViewModel : OptionStatusViewModelBase
    {
        public OptionStatusViewModel ()
        {
        }
    }
}
