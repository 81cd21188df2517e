namespace RENLEZA.Aoi.Services.OptionModuleService.PlcCm
{
    using System.Collections.Generic;
    using System.Linq;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.Slots;
    using RENLEZA.Aoi.Events;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Models.OptionModule;

    /// <summary>
    /// Base for services that hold one primary-selectable selector model per drive slot and keep at
    /// most one of them marked as primary; derived classes supply the controller-communication
    /// module id that is auto-fitted when no valid primary exists.
    /// </summary>
    public abstract class PlcOptionModuleServiceBase : IOptionModuleWithPrimarySelectionService
    {
        #region Fields

        /// <summary>
        /// Option Module selector models that act as surrogate data models.
        /// Each model provides a two-way conversation between an Option Module selector UI or
        /// other clients and the system configuration.
        /// </summary>
        private readonly List<IOptionModuleWithPrimarySelectionSelectorModel> _models =
            new List<IOptionModuleWithPrimarySelectionSelectorModel>();

        private readonly IPrimaryOptionModuleValidityService _optionModuleValidityService;

        #endregion Fields


        protected PlcOptionModuleServiceBase(
            IConnectDevice connectDevice,
            IOptionModuleSelectorModelAutoFactory selectorModelFactory,
            IPrimaryOptionModuleValidityService optionModuleValidityService)
        {
            _optionModuleValidityService = optionModuleValidityService;

            // One model is created per slot in the order the device lists its slots, and each is
            // subscribed so selection changes are forwarded to listeners.
            foreach (var optionModule in connectDevice.Slots)
            {
                var optionModuleSelectorModel = selectorModelFactory.CreateWithPrimarySelector();
                optionModuleSelectorModel.Initialize(optionModule.Value);
                optionModuleSelectorModel.PropertyChanged += OnModelPropertyChangedEventHandler;
                _models.Add(optionModuleSelectorModel);
            }
        }


        #region Public Properties

        /// <summary>
        /// Gets the collection of Option Module selector view models.
        /// </summary>
        public IEnumerable<IOptionModuleWithPrimarySelectionSelectorModel> OptionModuleWithPrimarySelectorModels
        {
            get { return _models; }
        }

        /// <summary>
        /// The current selected primary option module type
        /// </summary>
        public IOptionModuleSelectorModel SelectedPrimaryOptionModule
        {
            get
            {
                // Returns null when no slot is marked as primary; the change handler clears other
                // slots so at most one is normally found.
                return _models.FirstOrDefault(x => x.IsSelectedAsPrimary);
            }
        }

        /// <summary>
        /// The collection of removable module selector models.
        /// </summary>
        public IEnumerable<IOptionModuleSelectorModel> OptionModuleSelectorModels
        {
            get
            {
                return _models;
            }
        }

        #endregion Public Properties

        #region Events

        /// <inheritdoc />
        public event System.EventHandler<OptionModuleSelectedDeviceChangedEventArgs> OptionModuleSelectedDeviceChanged;

        /// <summary>
        /// The event that is raised whenever the selected Primary Option Module changes
        /// </summary>
        public event System.EventHandler<SelectedPrimaryOptionModuleChangedEventArgs> SelectedPrimaryOptionModuleChanged;

        #endregion Events


        /// <summary>
        /// Classifier id of the module fitted automatically when no slot already holds a module
        /// that is valid as primary.
        /// </summary>
        protected abstract int PlcCommunicationModuleId { get; }

        public void AddModuleAndSelectAsPrimaryOptionModule()
        {
            // Only slot types A and B are considered, highest slot type first and then highest
            // slot number, so the later lookups prefer that order.
            var orderedModules = _models
                .Where(o => o.Slot.SlotType == SlotType.A || o.Slot.SlotType == SlotType.B)
                .OrderByDescending(o => o.Slot.SlotType)
                .ThenByDescending(o => o.SlotNumber)
                .ToList();

            // With no A or B slots nothing can be chosen, so the current selection is left as it
            // is.
            if (!orderedModules.Any())
            {
                return;
            }

            // An existing primary is kept only if its fitted device is still valid for this
            // controller vendor; otherwise a new one is picked below.
            if (orderedModules.Any(m => m.IsSelectedAsPrimary && _optionModuleValidityService.IsValidAsPrimaryModule(m.SelectedDevice)))
            {
                //Configured already
                return;
            }

            // Prefers a slot that already holds a valid module over changing any slot's fitted
            // device.
            var currentModule = orderedModules.FirstOrDefault(x => _optionModuleValidityService.IsValidAsPrimaryModule(x.SelectedDevice));
            if (currentModule != null)
            {
                currentModule.IsSelectedAsPrimary = true;
                return;
            }

            var firstUninitializedPlc = orderedModules.FirstOrDefault(x => x.AvailableOptionModules.Any(a => a.IsOneOf(PlcCommunicationModuleId)));
            if (firstUninitializedPlc != null)
            {
                // Single throws if a slot offers more than one module matching the id, or none, so
                // the preceding Any check must use the same predicate.
                firstUninitializedPlc.SelectedDevice = firstUninitializedPlc.AvailableOptionModules.Single(a => a.IsOneOf(PlcCommunicationModuleId));
                firstUninitializedPlc.IsSelectedAsPrimary = true;
            }
        }

        /// <summary>
        /// Handles any option module selector model property changed event.
        /// </summary>
        /// <param name="sender">
        /// The sender of the property changed event.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void OnModelPropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var selectorModel = sender as IOptionModuleWithPrimarySelectionSelectorModel;
            if (selectorModel == null)
            {
                return;
            }

            // Setting a model as primary clears the flag on every other slot, and each cleared
            // model raises this handler again with the flag false, so listeners see one event per
            // change.
            if (e.PropertyName == "IsSelectedAsPrimary")
            {
                if (selectorModel.IsSelectedAsPrimary)
                {
                    //Deselect primary checkbox for other models
                    foreach (var item in _models.Where(o => o.SlotNumber != selectorModel.SlotNumber && o.IsSelectedAsPrimary))
                    {
                        item.IsSelectedAsPrimary = false;
                    }
                }

                SelectedPrimaryOptionModuleChanged?.Invoke(this, new SelectedPrimaryOptionModuleChangedEventArgs { ChangedItem = selectorModel });
            }

            if (e.PropertyName == "SelectedDevice")
            {
                OptionModuleSelectedDeviceChanged?.Invoke(this, new OptionModuleSelectedDeviceChangedEventArgs(selectorModel));
            }
        }
    }
}
