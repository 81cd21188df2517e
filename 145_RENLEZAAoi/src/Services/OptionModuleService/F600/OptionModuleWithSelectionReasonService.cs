/*
 * Creates one option-module selector model per device slot and forwards each model's
 * selected-device change as a single service event. The same list backs both exposed sequences,
 * one typed as reason-aware selector models and the other as the base selector interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.OptionModule;
using FenveZa.Devices;

namespace RENLEZA.Aoi.Services.OptionModuleService.F600
{
    public sealed class OptionModuleWithSelectionReasonService : IOptionModuleWithSelectionReasonService
    {
        /// <summary>
        /// Filled only in the constructor, in the order in which the device enumerates its slots.
        /// </summary>
        private readonly List<IOptionModuleSelectorWithReasonModel> _optionModuleSelectorModels
            = new List<IOptionModuleSelectorWithReasonModel>();

        public OptionModuleWithSelectionReasonService(FenveZa.Connect.Extensions.IConnectDevice connectDevice, IOptionModuleSelectorModelAutoFactory selectorModelFactory)
        {
            foreach (var deviceSlot in connectDevice.Slots)
            {
                var selectorModel = selectorModelFactory.CreateWithReason();
                // Each model is initialized with the slot's value before it is stored and
                // subscribed, so changes raised during initialization are not forwarded.
                selectorModel.Initialize(deviceSlot.Value);
                _optionModuleSelectorModels.Add(selectorModel);
                selectorModel.PropertyChanged += SelectorModelOnPropertyChanged;
            }
        }

        public IEnumerable<IOptionModuleSelectorWithReasonModel> OptionModuleWithReasonSelectorModels
        {
            get { return _optionModuleSelectorModels; }
        }

        public IEnumerable<IOptionModuleSelectorModel> OptionModuleSelectorModels
        {
            get { return _optionModuleSelectorModels; }
        }

        public event EventHandler<OptionModuleSelectedDeviceChangedEventArgs> OptionModuleSelectedDeviceChanged;

        /// <summary>
        /// Only SelectedDevice changes are forwarded, and a sender that is not an
        /// IOptionModuleSelectorModel is ignored.
        /// </summary>
        private void SelectorModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedDevice"))
            {
                var model = sender as IOptionModuleSelectorModel;

                if (model != null)
                {
                    var args = new OptionModuleSelectedDeviceChangedEventArgs(model);

                    OptionModuleSelectedDeviceChanged?.Invoke(this, args);
                }
            }
        }
    }
}
