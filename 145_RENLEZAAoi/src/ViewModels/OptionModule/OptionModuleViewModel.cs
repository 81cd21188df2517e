/*
 * Wraps an option-module selector model for a WPF view. Slot, module list, enabled state and the
 * selected device are read straight from the model, and a title and a module image are built from
 * the current slot. Visibility is worked out once in the constructor and never recomputed. When
 * the model reports a SelectedDevice change, the view model raises SelectedDevice and ImageModule
 * again so bindings re-read both.
 */
using System;
using System.Collections.Generic;
using FenveZa.Common.Utils.General;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.Models.OptionModule;
using RENLEZA.Aoi.Properties;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Slots;

namespace RENLEZA.Aoi.ViewModels.OptionModule
{
    #region OptionModuleViewModel

    public class OptionModuleViewModel : BindableBase, IOptionModuleViewModel
    {
        #region Private fields

        private readonly IOptionModuleSelectorModel _model;

        #endregion Private fields

        #region Constructors

        public OptionModuleViewModel(IOptionModuleSelectorModel model)
        {
            Requires.NotNull(model, nameof(model));

            _model = model;

            // Hidden when there is no slot or the slot type is Missing. IsVisible has no setter,
            // so a later slot change does not alter it.
            IsVisible = CurrentSlot != null && CurrentSlot.SlotType != SlotType.Missing;
            // Goes through the setter, so the model's own value is written back to the model.
            SelectedDevice = model.SelectedDevice;

            model.PropertyChanged += ModelOnPropertyChanged;
        }

        #endregion Constructors

        #region Public methods

        public virtual Brush Background => new SolidColorBrush(Colors.Transparent);
        public IConnectDeviceSlot CurrentSlot => _model.Slot;

        /// <summary>
        /// Reads Slot without a null check. Title only reaches it after confirming CurrentSlot is
        /// not null.
        /// </summary>
        public int CurrentSlotNumber => _model.Slot.SlotNumber;

        public  IList<IClassifier> AvailableOptionModules => _model.AvailableOptionModules;

        public bool IsEnabled => _model.IsEnabled;

        public BitmapImage ImageModule
        {
            get
            {
                // The null-conditional chain returns null when the slot, device, underlying device
                // or image path is missing or blank. Otherwise a new BitmapImage is created on
                // every read.
                if (!string.IsNullOrWhiteSpace(CurrentSlot?.Device?.UnderlyingDevice?.Image))
                {
                    return new BitmapImage(new Uri(CurrentSlot.Device.UnderlyingDevice.Image));
                }
                return null;
            }
        }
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
                // Non-onboard slots get the formatted resource with the slot number inserted, for
                // example slot 3. Onboard slots get a fixed resource string.
                return CurrentSlot.SlotType != SlotType.Onboard ? string.Format(Resources.OptionModuleSelectorViewSelectModule, CurrentSlotNumber) :
                    Resources.OptionModuleSelectorViewOnoard;
            }
        }
        #endregion Public methods

        #region Private methods

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedDevice changes are relayed. ImageModule is raised as well so the bound
            // picture is re-read after each selection.
            if (e.PropertyName == nameof(SelectedDevice))
            {
                SelectedDevice = _model.SelectedDevice;
                RaisePropertyChanged(nameof(SelectedDevice));
                RaisePropertyChanged(nameof(ImageModule));
            }
        }

        #endregion Private methods
    }

    #endregion OptionModuleViewModel
}
