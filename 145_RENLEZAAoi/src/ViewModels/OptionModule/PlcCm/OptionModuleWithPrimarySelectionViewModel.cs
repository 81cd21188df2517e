/*
 * Extends the option-module view model with primary selection: IsSelectedAsPrimary and
 * IsValidAsPrimary come from a more specific model, and the background turns green while the
 * module is primary. It subscribes a second handler to the same model, so on a SelectedDevice
 * change both this handler and the base one run. This one also refreshes IsSelectableAsPrimary,
 * and on IsSelectedAsPrimary changes it refreshes Background.
 */
using System.ComponentModel;
using System.Windows.Media;
using RENLEZA.Aoi.Models.OptionModule;
using FenveZa.Common.Utils.General;

namespace RENLEZA.Aoi.ViewModels.OptionModule.PlcCm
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
        /// The hex colour is parsed at each read. Colors.LightSeaGreen is used if ConvertFromString
        /// yields null. A module that is not primary keeps a transparent background.
        /// </summary>
        public override Brush Background => IsSelectedAsPrimary ? new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#5fba7d") ?? Colors.LightSeaGreen)) :
            new SolidColorBrush(Colors.Transparent);

        public bool IsSelectableAsPrimary => _model.IsValidAsPrimary;

        public bool IsSelectedAsPrimary
        {
            get => _model.IsSelectedAsPrimary;
            set => _model.IsSelectedAsPrimary = value;
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SelectedDevice):
                    SelectedDevice = _model.SelectedDevice;
                    RaisePropertyChanged(nameof(SelectedDevice));
                    RaisePropertyChanged(nameof(ImageModule));
                    // Primary eligibility is re-raised here because it is read from the model,
                    // which may change it along with the selected device.
                    RaisePropertyChanged(nameof(IsSelectableAsPrimary));
                    break;
                case nameof(IsSelectedAsPrimary):
                    // Background is derived from IsSelectedAsPrimary, so it must be raised too or
                    // the tint would not follow the selection.
                    RaisePropertyChanged(nameof(Background));
                    RaisePropertyChanged(nameof(IsSelectedAsPrimary));
                    break;
            }
        }
    }
}
