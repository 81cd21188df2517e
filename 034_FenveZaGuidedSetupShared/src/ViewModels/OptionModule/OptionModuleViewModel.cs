/*
 * Presents the option module choice for one device slot. The slot, the available modules, the
 * enabled state and the selected device are all read from a selector model, and SelectedDevice
 * writes back to it. The constructor sets IsVisible once from the slot. The model's SelectedDevice
 * change is turned into SelectedDevice and ImageModule notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

using FenveZa.Common.Utils.General;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.Slots;

namespace FenveZa.GuidedSetup.Shared.ViewModels.OptionModule
{
    public class OptionModuleViewModel : BindableBase, IOptionModuleViewModel
    {
        private readonly IOptionModuleSelectorModel _model;

        public OptionModuleViewModel(IOptionModuleSelectorModel model)
        {
            Requires.NotNull(model, nameof(model));

            _model = model;
            // Computed only once, here, so a later change of the model's slot does not update it.
            // A null slot or SlotType.None hides the view.
            IsVisible = CurrentSlot != null && CurrentSlot.SlotType != SlotType.None;
            SelectedDevice = model.SelectedDevice;

            model.PropertyChanged += ModelOnPropertyChanged;
        }

        #region Public properties

        public IConnectDeviceSlot CurrentSlot => _model.Slot;

        /// <summary>
        /// Has no null guard of its own. Title only reaches it after checking CurrentSlot for null.
        /// </summary>
        public int CurrentSlotNumber => _model.Slot.SlotNumber;

        public IList<IClassifier> AvailableOptionModules => _model.AvailableOptionModules;

        public bool IsEnabled => _model.IsEnabled;

        /// <summary>
        /// Creates a new transparent brush on each read. It is virtual, so subclasses can supply a
        /// different background.
        /// </summary>
        public virtual System.Windows.Media.Brush Background => new SolidColorBrush(Colors.Transparent);

        public ImageSource ImageModule => CurrentSlot?.Device?.Image;

        #endregion

        public bool IsVisible { get; }

        public IClassifier SelectedDevice
        {
            get => _model.SelectedDevice;
            set => _model.SelectedDevice = value;
        }

        public string Title
        {
            get
            {
                if (CurrentSlot == null)
                {
                    return string.Empty;
                }

                // Every slot type other than CompactSlot, None included, gets the format resource
                // filled with the slot number; slot 2, for example, fills the placeholder with 2.
                // A compact slot gets the fixed onboard text.
                if (CurrentSlot.SlotType != SlotType.CompactSlot)
                {
                    return string.Format(Resources.OptionModuleSelectorViewSelectModule, CurrentSlotNumber);
                }
                else
                {
                    return Resources.OptionModuleSelectorViewOnoard;
                }
            }
        }

        #region Private Methods

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IOptionModuleSelectorModel.SelectedDevice))
            {
                SelectedDevice = _model.SelectedDevice;
                RaisePropertyChanged(nameof(SelectedDevice));
                // ImageModule is raised together with SelectedDevice, so bindings read the slot
                // device's image again after a selection.
                RaisePropertyChanged(nameof(ImageModule));
            }
        }
        #endregion
    }
}
