using FenveZa.Common.Utils.MVVM.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Wizards.Summary.ViewModels
{
    /// <summary>
    /// One line of a wizard summary: a label and the value chosen for it.
    /// </summary>
    public class WizardSummaryElementViewModel : ViewModelBase
    {
        public WizardSummaryElementViewModel(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; private set; }

        public string Value { get; private set; }
    }
}
