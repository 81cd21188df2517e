/*
 * Adds a read-only SelectionReason, read live from a model with a reason, on top of the base
 * option-module view model. Its own PropertyChanged handler relays only SelectionReason changes,
 * while the base handler still deals with SelectedDevice.
 */
using System.ComponentModel;
using System.Windows;
using RENLEZA.Aoi.Models.OptionModule;

namespace RENLEZA.Aoi.ViewModels.OptionModule.WithReason
{
    public class OptionModuleWithSelectionReasonViewModel : OptionModuleViewModel, IOptionModuleWithSelectionReasonViewModel
    {
        #region Private fields

        private readonly IOptionModuleSelectorWithReasonModel _model;

        #endregion Private fields

        #region Constructors

        public OptionModuleWithSelectionReasonViewModel(IOptionModuleSelectorWithReasonModel model) : base(model)
        {
            _model = model;

            model.PropertyChanged += ModelOnPropertyChanged;
        }

        #endregion Constructors

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(SelectionReason)))
            {
                RaisePropertyChanged(nameof(SelectionReason));
            }
        }

        #region Public methods

        /// <summary>
        /// Read from the model on every get. Raising the name in the handler above is therefore all
        /// that bindings need to refresh.
        /// </summary>
        public string SelectionReason => _model.SelectionReason;

        #endregion Public methods
    }
}
