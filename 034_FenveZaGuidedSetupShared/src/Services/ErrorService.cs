/*
 * Keeps error messages grouped by ErrorServiceKey and announces each change through the
 * PropertyChanged event. Add and Remove change one key at a time and raise the event with a
 * one-key set. Clear empties everything and raises the event once with every defined key. Readers
 * query with HasError or Errors, for a single key or a set of keys. Errors always returns a new
 * list, so callers never receive the stored lists themselves.
 */
namespace FenveZa.GuidedSetup.Shared.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Events;
    using FenveZa.GuidedSetup.Shared.Models;

    public sealed class ErrorService : IErrorService
    {
        /// <summary>
        /// A key is present only while it has a non-empty list, because Add ignores empty input and
        /// Remove deletes the whole entry.
        /// </summary>
        private readonly Dictionary<ErrorServiceKey, List<IErrorMessageModel>> _errorDictionary = new Dictionary<ErrorServiceKey, List<IErrorMessageModel>>();

        public event EventHandler<ErrorServicePropertyChangedEventArgs> PropertyChanged;

        public bool HasError(ErrorServiceKey key)
        {
            return this._errorDictionary.ContainsKey(key);
        }

        public bool HasError(HashSet<ErrorServiceKey> keys)
        {
            // True when at least one key in the set currently has errors; an empty set gives
            // false.
            return keys.Overlaps(this._errorDictionary.Keys);
        }

        public IEnumerable<IErrorMessageModel> Errors(ErrorServiceKey key)
        {
            var errorMessageModels = new List<IErrorMessageModel>();
            this._errorDictionary.TryGetValue(key, out var errors);

            if (errors != null && errors.Any())
            {
                errorMessageModels.AddRange(errors);
            }

            return errorMessageModels;
        }

        public IEnumerable<IErrorMessageModel> Errors(HashSet<ErrorServiceKey> keys)
        {
            var errorMessageModels = new List<IErrorMessageModel>();

            // A null set is treated like an empty one rather than throwing.
            if (keys is null)
            {
                return errorMessageModels;
            }

            foreach (var key in keys)
            {
                this._errorDictionary.TryGetValue(key, out var errors);

                if (errors != null && errors.Any())
                {
                    errorMessageModels.AddRange(errors);
                }
            }

            return errorMessageModels;
        }

        public void Add(ErrorServiceKey key, IEnumerable<IErrorMessageModel> errors)
        {
            var list = errors.ToList();

            if (list.Any())
            {
                // Removing first lets Add replace an existing entry, since Dictionary.Add throws
                // on a duplicate key.
                this._errorDictionary.Remove(key);
                this._errorDictionary.Add(key, list.ToList());

                this.OnPropertyChanged(new HashSet<ErrorServiceKey> { key }, nameof(this.Errors));
            }
        }

        public void Remove(ErrorServiceKey key)
        {
            var hasValue = this._errorDictionary.Remove(key);

            if (hasValue)
            {
                this.OnPropertyChanged(new HashSet<ErrorServiceKey> { key }, nameof(this.Errors));
            }
        }

        public void Clear()
        {
            if (this._errorDictionary.Any())
            {
                this._errorDictionary.Clear();
                // Every defined enum value is reported, so the event covers each key whether or
                // not it held errors.
                var key = new HashSet<ErrorServiceKey>((ErrorServiceKey[])Enum.GetValues(typeof(ErrorServiceKey)));
                this.OnPropertyChanged(key, nameof(this.Errors));
            }
        }

        private void OnPropertyChanged(HashSet<ErrorServiceKey> key, string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new ErrorServicePropertyChangedEventArgs(key, propertyName));
        }
    }
}
