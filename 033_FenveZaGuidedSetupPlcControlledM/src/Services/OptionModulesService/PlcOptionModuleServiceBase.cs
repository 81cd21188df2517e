/*
 * Wraps every slot of the connected device in a selector model that can be marked as the primary
 * option module, and keeps that mark on one slot. The constructor creates and initializes one
 * model per slot and subscribes to its changes. The handler clears the mark on other slots when
 * one is marked, and forwards primary and device changes as events.
 * AddModuleAndSelectAsPrimaryOptionModule picks a primary when no valid one is set, and derived
 * classes only supply their PLC's communication module id.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.GuidedSetup.PlcControlledMotion.Factories;
    using FenveZa.GuidedSetup.Shared.Events;
    using FenveZa.GuidedSetup.Shared.Models.OptionModule;
    using FenveZa.Slots;

    /// <summary>
    /// The option module slots of the drive, one of which can be the primary module that talks
    /// to the PLC; at most one is primary at a time.
    /// </summary>
    public abstract class PlcOptionModuleServiceBase : IOptionModuleWithPrimarySelectionService, IPrimaryOptionModuleSelectorService, IPrimaryOptionModuleService, IHandleAppSettings
    {
        /// <summary>
        /// This single list is exposed through both the primary-aware and the plain selector
        /// properties. Models are added only in the constructor.
        /// </summary>
        private readonly List<IOptionModuleWithPrimarySelectionSelectorModel> _models = new List<IOptionModuleWithPrimarySelectionSelectorModel>();
        private readonly IPrimaryOptionModuleValidityService _optionModuleValidityService;

        protected PlcOptionModuleServiceBase(
            IConnectDevice connectDevice,
            IOptionModuleSelectorModelAutoFactory2 selectorModelFactory,
            IPrimaryOptionModuleValidityService optionModuleValidityService)
        {
            _optionModuleValidityService = optionModuleValidityService;
            foreach (var optionModule in connectDevice.Slots)
            {
                var optionModuleSelectorModel = selectorModelFactory.CreateWithPrimarySelector();
                // Initialize runs before the subscription, so changes the model makes while
                // setting itself up raise no events here.
                optionModuleSelectorModel.Initialize(optionModule.Value);
                optionModuleSelectorModel.PropertyChanged += OnModelPropertyChanged;
                _models.Add(optionModuleSelectorModel);
            }
        }

        public event EventHandler<OptionModuleSelectedDeviceChangedEventArgs> OptionModuleSelectedDeviceChanged;

        public event EventHandler<SelectedPrimaryOptionModuleChangedEventArgs> SelectedPrimaryOptionModuleChanged;

        public IEnumerable<IOptionModuleWithPrimarySelectionSelectorModel> OptionModuleWithPrimarySelectorModels => _models;

        public IEnumerable<IOptionModuleSelectorModel> OptionModuleSelectorModels => _models;

        /// <summary>
        /// FirstOrDefault returns null when no slot is marked primary.
        /// </summary>
        public IOptionModuleSelectorModel SelectedPrimaryOptionModule => _models.FirstOrDefault(x => x.IsSelectedAsPrimary);

        /// <summary>
        /// Classifier id of this PLC's communication module.
        /// </summary>
        protected abstract int PlcCommunicationModuleId { get; }

        /// <summary>
        /// Keeps a valid primary module; otherwise makes the first valid module primary (slots A
        /// before B, highest slot first), or fits this PLC's module in the first slot that offers it.
        /// </summary>
        public void AddModuleAndSelectAsPrimaryOptionModule()
        {
            // Only A and B slot types take part. Models are sorted by slot type and then by slot
            // number, both descending, and this order decides which module is chosen in the steps
            // below.
            var orderedModules = _models
                .Where(o => o.Slot.SlotType == SlotType.A || o.Slot.SlotType == SlotType.B)
                .OrderByDescending(o => o.Slot.SlotType)
                .ThenByDescending(o => o.SlotNumber)
                .ToList();

            // A marked primary that the validity service accepts is left alone, so calling this
            // again after a choice changes nothing.
            if (orderedModules.Any(m => m.IsSelectedAsPrimary && _optionModuleValidityService.IsValidAsPrimaryModule(m.SelectedDevice)))
            {
                return;
            }

            var currentModule = orderedModules.FirstOrDefault(x => _optionModuleValidityService.IsValidAsPrimaryModule(x.SelectedDevice));
            if (currentModule != null)
            {
                currentModule.IsSelectedAsPrimary = true;
                return;
            }

            // Last step, reached when no module is valid: the first slot whose available modules
            // include this PLC's module gets that module fitted and marked primary. Single expects
            // exactly one such module in the slot and throws if there are more.
            var firstUninitializedPlc = orderedModules.FirstOrDefault(x => x.AvailableOptionModules.Any(a => a.IsOneOf(PlcCommunicationModuleId)));
            if (firstUninitializedPlc != null)
            {
                firstUninitializedPlc.SelectedDevice = firstUninitializedPlc.AvailableOptionModules.Single(a => a.IsOneOf(PlcCommunicationModuleId));
                firstUninitializedPlc.IsSelectedAsPrimary = true;
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IOptionModuleWithPrimarySelectionSelectorModel selectorModel))
            {
                return;
            }

            if (e.PropertyName == nameof(IOptionModuleWithPrimarySelectionSelectorModel.IsSelectedAsPrimary))
            {
                if (selectorModel.IsSelectedAsPrimary)
                {
                    // Slots are compared by slot number, so the newly marked model is skipped. If
                    // a cleared model notifies, this handler runs again for it with the mark false
                    // and clears nothing more.
                    foreach (var item in _models.Where(o => o.SlotNumber != selectorModel.SlotNumber && o.IsSelectedAsPrimary))
                    {
                        item.IsSelectedAsPrimary = false;
                    }
                }

                SelectedPrimaryOptionModuleChanged?.Invoke(this, new SelectedPrimaryOptionModuleChangedEventArgs { ChangedItem = selectorModel });
            }

            // In the last step of AddModuleAndSelectAsPrimaryOptionModule the device is set before
            // the mark, so if both notify, listeners see the device change first.
            if (e.PropertyName == nameof(IOptionModuleSelectorModel.SelectedDevice))
            {
                OptionModuleSelectedDeviceChanged?.Invoke(this, new OptionModuleSelectedDeviceChangedEventArgs(selectorModel));
            }
        }
    }
}
