/*
 * A selection list over the mechanical devices of the device support provider, hiding several base
 * members with new. The stock and custom flags are always kept opposite, and manual means neither
 * is set. Adding a device validates it, removes any custom duplicates, subscribes a one-shot
 * completion handler, raises AddingEntityToDatabase and then adds the device. Removing a device
 * follows the same pattern of a one-shot handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.DeviceSelectionControls.Events;
using FenveZa.DeviceSelectionControls.Resources;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSelectionControls.ViewModels
{
    /// <summary>
    /// A selection list over the device support provider's mechanical devices (motors or feedback devices): stock
    /// and custom are opposites, manual is neither. Saving and removing custom entries go to that provider.
    /// </summary>
    public abstract class DatabaseSelectionViewModel<T> : MotorDatabaseSelectionViewModel<T> where T : EntityViewModel
    {
        private bool _isStock;
        private bool _isCustom;

        public new event AddingEntityToDatabaseHandler AddingEntityToDatabase;

        public bool IsStock
        {
            get => _isStock;
            set
            {
                // Setting IsStock also sets the custom flag to its opposite. Example: IsStock =
                // true makes IsCustom false, but only IsStock's change is raised.
                if (_isStock == value) return;
                _isStock = value;
                _isCustom = !value;
                RaisePropertyChanged(nameof(IsStock));
            }
        }

        public bool IsCustom
        {
            get => _isCustom;
            set
            {
                if (_isCustom == value) return;
                _isCustom = value;
                _isStock = !value;
                RaisePropertyChanged(nameof(IsCustom));
            }
        }

        public bool IsManual
        {
            get => !IsCustom && !IsStock;
            set
            {
                // Any assigned value, true or false, clears both flags, so IsManual then reads
                // true; no change is raised.
                _isCustom = false;
                _isStock = false;
            }
        }

        public MechanicalDeviceType FilterByEntryType { get; set; }

        public string AssociationTitle { get; protected set; }

        /// <summary>
        /// Hides the base DatabaseEntries, so members of this class work on the provider's
        /// mechanical devices.
        /// </summary>
        protected new MechanicalDeviceProvider DatabaseEntries => DeviceSupportProvider.MechanicalDeviceProvider;

        /// <summary>
        /// A new command is created on each read. It can run only when the wrapped device passes
        /// every validation check.
        /// </summary>
        public new ICommand AddEntityCommand => new DelegateCommand<T>(entityVm => AddDatabaseEntry(DeviceOf(entityVm), entityVm?.ManufacturerAndModel),
            entityVm => !ValidationErrors(DeviceOf(entityVm)).Any());

        /// <summary>
        /// Removal is allowed only for a custom entity; a null view model or entity gives false.
        /// </summary>
        public new ICommand RemoveEntityCommand => new DelegateCommand<T>(RemoveEntity, entityVm => entityVm?.Entity?.IsCustom == true);

        /// <summary>
        /// Saves a custom device; one already there with the same key is replaced and the message says "updated".
        /// </summary>
        public void AddDatabaseEntry(IMechanicalDevice entity, string manufacturerAndModel)
        {
            // An invalid device is ignored silently here, with no message set.
            if (ValidationErrors(entity).Any()) return;

            // Any non-custom duplicate has already failed validation above, so the duplicates
            // removed here are always custom entries that the new device replaces.
            var duplicates = DatabaseEntries.ListDuplicateDevices(new[] { entity }).ToList();
            DatabaseEntries.RemoveCustomDevices(duplicates);

            // Declared as null first so that the lambda can refer to itself and unsubscribe after
            // the first completion.
            EventHandler<DatabaseAddCompletedEventArgs> onAddCompleted = null;
            onAddCompleted = (sender, args) =>
            {
                DatabaseEntries.OnAddCompleted -= onAddCompleted;
                // Example: if one duplicate was removed, the message reads "<manufacturerAndModel>
                // updated"; otherwise it reads "... saved".
                DatabaseOperationResultMessage = $"{manufacturerAndModel} {(duplicates.Any() ? "updated" : "saved")}";
            };
            // Subscribed before AddCustomDevices, so a completion raised during that call is still
            // caught.
            DatabaseEntries.OnAddCompleted += onAddCompleted;

            // Listeners are told about the new entry before it is added.
            AddingEntityToDatabase?.Invoke(this, new AddingEntityToDatabaseEventArgs(MechanicalDeviceEntry.For(entity)));
            DatabaseEntries.AddCustomDevices(new[] { entity });
        }

        private void RemoveEntity(T entityVm)
        {
            var device = DeviceOf(entityVm);
            // A null or non-custom device is ignored, so stock entries are never removed from
            // here.
            if (device == null || !device.IsCustom) return;

            EventHandler<DatabaseRemoveCompletedEventArgs> onRemoveCompleted = null;
            onRemoveCompleted = (sender, args) =>
            {
                DatabaseEntries.OnRemoveCompleted -= onRemoveCompleted;
                entityVm.HasBeenRemoved = true;
                DatabaseOperationResultMessage = $"{entityVm.ManufacturerAndModel} removed";
            };
            DatabaseEntries.OnRemoveCompleted += onRemoveCompleted;
            DatabaseEntries.RemoveCustomDevices(new[] { device });
        }

        /// <summary>
        /// The entity is either a MechanicalDeviceEntry wrapping a device or the device itself. A
        /// null view model, or an entity of any other type, gives null.
        /// </summary>
        private static IMechanicalDevice DeviceOf(T entityVm) => (entityVm?.Entity as MechanicalDeviceEntry)?.Device ?? entityVm?.Entity as IMechanicalDevice;

        private IEnumerable<string> ValidationErrors(IMechanicalDevice entity)
        {
            // A null device gives one error only, and the other checks are skipped.
            if (entity == null) return new[] { SR.ErrorEntityIsNull };

            var errors = new List<string>();
            if (!entity.IsCustom) errors.Add(SR.EntityIsNotCustom);
            if (string.IsNullOrEmpty(entity.Model)) errors.Add(SR.ErrorModelNameBlank);
            // Only a duplicate that is not custom blocks the save, because a custom duplicate is
            // replaced by AddDatabaseEntry.
            if (DatabaseEntries.ListDuplicateDevices(new[] { entity }).Any(existing => !existing.IsCustom)) errors.Add(SR.ErrorKeyNotUnqiue);
            return errors;
        }
    }
}
