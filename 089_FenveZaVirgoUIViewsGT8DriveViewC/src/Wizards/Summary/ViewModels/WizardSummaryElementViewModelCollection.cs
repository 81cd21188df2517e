using System.Collections.ObjectModel;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels
{
    /// <summary>
    /// The lines of a wizard summary.
    /// </summary>
    public class WizardSummaryElementViewModelCollection : ObservableCollection<WizardSummaryElementViewModel>
    {
    }
}
