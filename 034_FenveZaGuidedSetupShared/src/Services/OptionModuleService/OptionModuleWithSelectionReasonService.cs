/*
 * Creates one selector-with-reason model for each slot of the connected device and forwards each
 * model's selected-device changes as one service-level event. The constructor builds, initializes
 * and subscribes the models in turn. The same list is exposed through two typed views. The
 * PropertyChanged handler keeps only SelectedDevice changes and re-raises them carrying the sender
 * model.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;

namespace FenveZa.GuidedSetup.Shared.Services.OptionModuleService
{
    public sealed class OptionModuleWithSelectionReasonService : IOptionModuleWithSelectionReasonService, IOptionModuleService
    {
        private readonly List<IOptionModuleSelectorWithReasonModel> _optionModuleSelectorModels = new List<IOptionModuleSelectorWithReasonModel>();

        public event EventHandler<OptionModuleSelectedDeviceChangedEventArgs> OptionModuleSelectedDeviceChanged;

        public OptionModuleWithSelectionReasonService(IConnectDevice connectDevice,
                                                      IOptionModuleSelectorModelAutoFactory selectorModelFactory)
        {
            foreach (var kvp in connectDevice.Slots)
            {
                var model = selectorModelFactory.CreateWithReason();
                // Initialize runs before the handler is attached, so any property change raised
                // while initializing is not forwarded.
                model.Initialize(kvp.Value);
                _optionModuleSelectorModels.Add(model);
                model.PropertyChanged += SelectorModelOnPropertyChanged;
            }
        }

        public IEnumerable<IOptionModuleSelectorWithReasonModel> OptionModuleWithReasonSelectorModels => _optionModuleSelectorModels;
        /// <summary>
        /// Both properties expose the same list, so either view sees every model.
        /// </summary>
        public IEnumerable<IOptionModuleSelectorModel> OptionModuleSelectorModels => _optionModuleSelectorModels;

        private void SelectorModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IOptionModuleSelectorWithReasonModel.SelectedDevice)))
            {
                // A sender that does not implement IOptionModuleSelectorModel is dropped without
                // raising the event.
                if (sender is IOptionModuleSelectorModel selectorModel)
                {
                    var args = new OptionModuleSelectedDeviceChangedEventArgs(selectorModel);
                    OptionModuleSelectedDeviceChanged?.Invoke(this, args);
                }
            }
        }
    }
}
