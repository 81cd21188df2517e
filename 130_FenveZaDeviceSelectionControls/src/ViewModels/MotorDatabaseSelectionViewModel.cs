/*
 * Base view model for picking a motor database entry from a search box and for saving or deleting
 * custom entries. Subclasses supply the entity view models; DoSearch filters and ranks them, and
 * SelectedItem raises a cancellable preview before it changes. The add and remove commands call
 * the shared database from DependencyBag and attach one-shot handlers to its completion events,
 * which write the result message. ValidationErrors decides whether an entry may be added.
 */
using FenveZa.Connect.Extensions;
using FenveZa.DeviceSelectionControls.Events;
using FenveZa.DeviceSelectionControls.Resources;
using FenveZa.ExtendedMotorDatabase.Events;
using FenveZa.ExtendedMotorDatabase.Models;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FeserWard.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using FenveZa.Common.Utils.MVVM.Commands;

namespace FenveZa.DeviceSelectionControls.ViewModels
{
    public abstract class MotorDatabaseSelectionViewModel<T> : BindableBase, IIntelliboxResultsProvider
        where T : EntityViewModel
    {
        public event SelectionChangingEventHandler SelectionChangingPreview;

        public event AddingEntityToDatabaseHandler AddingEntityToDatabase;

        protected IExtendedMotorDatabaseEntries DatabaseEntries => DependencyBag.Instance.MotorDatabase.Entries;

        protected abstract IEnumerable<T> AllEntityViewModels();

        public IConnectDevice ConnectDevice
        {
            get { return Get<IConnectDevice>(); }
            set { Set(value); }
        }

        public T SelectedItem
        {
            get { return Get<T>(); }
            // Handlers of SelectionChangingPreview get the old and new item; if any sets Cancel,
            // the stored value is left as it was.
            set
            {
                var selectionChangingArgs = new SelectionChangingArgs(SelectedItem, value);
                SelectionChangingPreview?.Invoke(this, selectionChangingArgs);
                if (selectionChangingArgs.Cancel)
                    return;

                Set(value);
            }
        }

        public string DatabaseOperationResultMessage
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// An entry is kept if it matches every query word, holds the selected item's entity, or is
        /// special purpose. Results come special-purpose first, then custom, then compatible, with
        /// ties in source order because OrderBy is stable, and are cut to maxResults.
        /// </summary>
        public IEnumerable DoSearch(string searchTerm, int maxResults, object extraInfo)
        {
            var queryWords = SplitSearchTermIntoWords(searchTerm);

            return AllEntityViewModels()
                .Where(entityVm => EntityViewModelMatchesSearch(queryWords, entityVm) || entityVm?.Entity == SelectedItem?.Entity || (entityVm as ISpecialPurposeSelectionViewModel) != null)
                .OrderBy(entityVm => (entityVm as ISpecialPurposeSelectionViewModel) != null ? 0 : 1)
                .ThenBy(entityVm => entityVm?.Entity?.IsCustom == true ? 0 : 1)
                .ThenBy(entityVm => entityVm != null && entityVm.Compatible ? 0 : 1)
                .Take(maxResults);
        }

        private IEnumerable<string> SplitSearchTermIntoWords(string searchTerm)
        {
            // Text inside double quotes stays one word: `abb "3 phase" 400` splits on quotes to
            // "abb ", "3 phase", " 400"; the even pieces are split on spaces, giving abb, 3 phase,
            // 400. A blank term yields no words.
            return searchTerm
                .Split(new[] { '"' })
                .Select((element, index) => index % 2 == 0
                    ? element.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    : new string[] { element })
                .SelectMany(element => element)
                .ToList();
        }

        public T FindByUid(string uid)
        {
            // A null or empty uid returns default without enumerating the entities; otherwise the
            // first match, or default if none.
            return string.IsNullOrEmpty(uid) ? default(T) : AllEntityViewModels().FirstOrDefault(entity => entity.Uid == uid);
        }

        private bool EntityViewModelMatchesSearch(IEnumerable<string> queryWords, T entityVm)
        {
            // Special purpose view models always match the search
            if (entityVm as ISpecialPurposeSelectionViewModel != null) return true;

            // Entries without an entity never match on words.
            if (entityVm?.Entity == null) return false;

            var entityString = entityVm.ToString();

            // If the entity does NOT contain the search term, don't show it
            return queryWords?.All(word => entityString.IndexOf(word, StringComparison.OrdinalIgnoreCase) != -1) != false;
        }

        /// <summary>
        /// Each read creates a new command.
        /// </summary>
        public ICommand AddEntityCommand => new DelegateCommand<T>(AddEntity, CanAddEntity);

        private bool CanAddEntity(T entityVm)
        {
            return !ValidationErrors(entityVm?.Entity).Any();
        }

        private void AddEntity(T entityVm)
        {
            var entity = entityVm?.Entity;
            if (ValidationErrors(entity).Any()) return;

            // When this lookup returns any non-custom entry, validation has already stopped the
            // add. Removing the duplicates first lets the new entity replace them, and an equal
            // match changes the message to "updated".
            var existingItems = DependencyBag.Instance.MotorDatabase.ListDuplicates(new[] { entity });
            var motorWasAlreadyInTheDatabase = existingItems.Any(motor => motor.Equals(entity));
            DependencyBag.Instance.MotorDatabase.RemoveCustomEntries(existingItems);

            void OnDatabaseAddSuccess(object sender, ExtendedMotorDatabaseAddCompletedEventArgs args)
            {
                DependencyBag.Instance.MotorDatabase.OnAddCompleted -= OnDatabaseAddSuccess;

                DatabaseOperationResultMessage =
                    $"{entityVm.ManufacturerAndModel} " +
                    $"{(motorWasAlreadyInTheDatabase ? "updated" : "saved")}";
            }
            // The handler is attached before the add call so that a completion raised during that
            // call is still handled. It removes itself on its first run.
            DependencyBag.Instance.MotorDatabase.OnAddCompleted += OnDatabaseAddSuccess;

            AddingEntityToDatabase?.Invoke(this, new AddingEntityToDatabaseEventArgs(entity));
            DependencyBag.Instance.MotorDatabase.AddCustomEntries(new[] { entity });
        }

        public ICommand RemoveEntityCommand => new DelegateCommand<T>(RemoveEntity, CanRemoveEntity);

        /// <summary>
        /// Only custom entries can be removed.
        /// </summary>
        private bool CanRemoveEntity(EntityViewModel entityVm)
        {
            return entityVm?.Entity?.IsCustom == true;
        }

        private void RemoveEntity(T entityVm)
        {
            void OnDatabaseRemoveSuccess(object sender, ExtendedMotorDatabaseRemoveCompletedEventArgs args)
            {
                DependencyBag.Instance.MotorDatabase.OnRemoveCompleted -= OnDatabaseRemoveSuccess;

                entityVm.HasBeenRemoved = true;
                DatabaseOperationResultMessage = $"{entityVm.ManufacturerAndModel} removed";
            }

            DependencyBag.Instance.MotorDatabase.OnRemoveCompleted += OnDatabaseRemoveSuccess;
            DependencyBag.Instance.MotorDatabase.RemoveCustomEntries(new[] { entityVm.Entity });
        }

        /// <summary>
        /// Keys map a field name to a message. A null or non-custom entity returns at once with a
        /// single "Model" error. This early return also stops a second Add under "Model", which
        /// would throw.
        /// </summary>
        private Dictionary<string, string> ValidationErrors(IDatabaseEntry entity)
        {
            var errors = new Dictionary<string, string>();
            if (entity == null)
            {
                errors.Add("Model", SR.ErrorEntityIsNull);
                return errors; // null entity, don't need to continue checks
            }

            if (!entity.IsCustom)
            {
                errors.Add("Model", SR.EntityIsNotCustom);
                return errors; // not a custom entity, don't need to continue checks
            }

            if (string.IsNullOrEmpty(entity.Model))
            {
                errors.Add("Model", SR.ErrorModelNameBlank);
            }

            // Custom duplicates are allowed, since AddEntity replaces them.
            if (DependencyBag.Instance.MotorDatabase.ListDuplicates(new[] { entity }).Where(existingEntity => !existingEntity.IsCustom).Any())
            {
                errors.Add(SR.Uniqueness, SR.ErrorKeyNotUnqiue);
            }

            return errors;
        }
    }
}
