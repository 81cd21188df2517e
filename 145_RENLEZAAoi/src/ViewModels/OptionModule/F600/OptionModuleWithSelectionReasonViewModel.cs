/*
 * Option-module view model that adds the model's selection reason as a read-only property and
 * relays the model's change notification for it.
 */
using System.ComponentModel;
using RENLEZA.Aoi.Models.OptionModule;

namespace RENLEZA.Aoi.ViewModels.OptionModule.F600
{
    public class OptionModuleWithSelectionReasonViewModel : OptionModuleViewModel, IOptionModuleWithSelectionReasonViewModel
    {
        private readonly IOptionModuleSelectorWithReasonModel _model;

        public OptionModuleWithSelectionReasonViewModel(IOptionModuleSelectorWithReasonModel model) : base(model)
        {
            _model = model;

            model.PropertyChanged += ModelOnPropertyChanged;
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the "SelectionReason" change is relayed here; the other model properties are
            // left to the base OptionModuleViewModel.
            if (Equals(e.PropertyName, "SelectionReason"))
            {
                RaisePropertyChanged(nameof(SelectionReason));
            }
        }
      
        public string SelectionReason { get { return _model.SelectionReason; } }
    }
}
