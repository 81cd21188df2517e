/*
 * Wraps an option module selector model that can be marked as the primary one. It forwards
 * IsSelectedAsPrimary to the model and passes the model's property changes on as notifications for
 * the view properties that depend on them, including the highlight brush.
 */
using System.ComponentModel;
using System.Windows.Media;
using FenveZa.Common.Utils.General;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.ViewModels.OptionModule;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.OptionModule
{
    public class OptionModuleWithPrimarySelectionViewModel : OptionModuleViewModel, IOptionModuleWithPrimarySelectionViewModel
    {
        private readonly IOptionModuleWithPrimarySelectionSelectorModel _model;

        public OptionModuleWithPrimarySelectionViewModel(IOptionModuleWithPrimarySelectionSelectorModel model) : base(model)
        {
            Requires.NotNull(model, nameof(model));
            _model = model;
            model.PropertyChanged += ModelOnPropertyChanged;
        }

        /// <summary>
        /// Builds a new brush on each read: a green parsed from the hex string, falling back to
        /// LightSeaGreen if parsing yields null, or transparent when this module is not primary.
        /// </summary>
        public override Brush Background => IsSelectedAsPrimary ? new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#5fba7d") ?? Colors.LightSeaGreen)) : new SolidColorBrush(Colors.Transparent);
        public bool IsSelectableAsPrimary => _model.IsValidAsPrimary;

        public bool IsSelectedAsPrimary
        {
            get => _model.IsSelectedAsPrimary;
            set => _model.IsSelectedAsPrimary = value;
        }

        /// <summary>
        /// A device change copies SelectedDevice from the model and refreshes the image and whether
        /// the module can be primary; a change to the primary flag refreshes Background along with
        /// the flag.
        /// </summary>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IOptionModuleSelectorModel.SelectedDevice):
                    SelectedDevice = _model.SelectedDevice;
                    RaisePropertyChanged(nameof(SelectedDevice));
                    RaisePropertyChanged(nameof(ImageModule));
                    RaisePropertyChanged(nameof(IsSelectableAsPrimary));
                    break;
                case nameof(IsSelectedAsPrimary):
                    RaisePropertyChanged(nameof(Background));
                    RaisePropertyChanged(nameof(IsSelectedAsPrimary));
                    break;
            }
        }
    }
}
