/*
 * Supplies a concrete, parameterless option status view model over the shared base, adding no
 * members.
 */
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;

namespace FenveZa.Virgo.Views.Options.MCiViews.ViewModels
{
    public class OptionStatusViewModel : OptionStatusViewModelBase
    {
        public OptionStatusViewModel()
        {
        }
    }
}
