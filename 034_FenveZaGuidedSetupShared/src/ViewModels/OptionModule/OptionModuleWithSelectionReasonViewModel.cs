/*
 * Adds to the option module view model a selection reason text read from the model. It raises a
 * SelectionReason notification whenever the model reports that this property changed.
 */
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.Models.OptionModule;

namespace FenveZa.GuidedSetup.Shared.ViewModels.OptionModule
{
    public class OptionModuleWithSelectionReasonViewModel : OptionModuleViewModel, IOptionModuleWithSelectionReasonViewModel
    {
        private readonly IOptionModuleSelectorWithReasonModel _model;

        public OptionModuleWithSelectionReasonViewModel(IOptionModuleSelectorWithReasonModel model)
            : base(model)
        {
            _model = model;
            // The base class attaches its own handler to the same event. This second, private
            // handler only passes on SelectionReason, and both handlers run.
            model.PropertyChanged += ModelOnPropertyChanged;
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IOptionModuleSelectorWithReasonModel.SelectionReason)))
            {
                RaisePropertyChanged(nameof(SelectionReason));
            }
        }

        public string SelectionReason => _model.SelectionReason;
    }
}
