/*
 * Builds one reason-capable selector model per slot of the connected device and re-raises each
 * model's device-selection change as one service-level event, so clients can follow every slot
 * through a single subscription. Models are created, initialized with their slot, stored and
 * subscribed in the constructor, and other property changes are ignored.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.OptionModule;

namespace RENLEZA.Aoi.Services.OptionModuleService.WithReason
{
    using System.Collections.Generic;

    /// <inheritdoc />
    public sealed class OptionModuleWithSelectionReasonService : IOptionModuleWithSelectionReasonService
    {
        /// <summary>
        /// The backing collection of Option Module selector models.
        /// </summary>
        private readonly List<IOptionModuleSelectorWithReasonModel> _optionModuleSelectorModels =
            new List<IOptionModuleSelectorWithReasonModel>();

        public OptionModuleWithSelectionReasonService(
            IConnectDevice connectDevice,
            IOptionModuleSelectorModelAutoFactory selectorModelFactory)
        {
            foreach (var optionModule in connectDevice.Slots)
            {
                var optionModuleSelectorModel = selectorModelFactory.CreateWithReason();
                optionModuleSelectorModel.Initialize(optionModule.Value);
                _optionModuleSelectorModels.Add(optionModuleSelectorModel);

                // The handler is attached after Initialize, so changes raised while the model is
                // set up never reach subscribers.
                optionModuleSelectorModel.PropertyChanged += SelectorModelOnPropertyChanged;

            }
        }

        /// <inheritdoc />
        public IEnumerable<IOptionModuleSelectorWithReasonModel> OptionModuleWithReasonSelectorModels => 
            _optionModuleSelectorModels;

        /// <inheritdoc />
        public IEnumerable<IOptionModuleSelectorModel> OptionModuleSelectorModels => _optionModuleSelectorModels;

        #region Events

        /// <inheritdoc />
        public event System.EventHandler<OptionModuleSelectedDeviceChangedEventArgs> OptionModuleSelectedDeviceChanged;

        #endregion Events

        private void SelectorModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matching uses nameof, so renaming the property keeps this check in step; every other
            // property change is dropped here.
            if (!Equals(e.PropertyName, nameof(IOptionModuleSelectorModel.SelectedDevice)))
            {
                return;
            }

            var optionModuleSelectorModel = sender as IOptionModuleSelectorModel;

            // Senders that are not selector models are skipped rather than raising an event with a
            // null model.
            if (optionModuleSelectorModel != null)
            {
                var eventArgs = new OptionModuleSelectedDeviceChangedEventArgs(optionModuleSelectorModel);
                OptionModuleSelectedDeviceChanged?.Invoke(this, eventArgs);
            }
        }
    }
}
