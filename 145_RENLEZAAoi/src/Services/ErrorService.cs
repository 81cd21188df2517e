/*
 * Keeps lists of error messages grouped by ErrorServiceKey. Setting, removing or clearing errors
 * raises PropertyChanged with the affected keys and "Errors". A key is present only while it has
 * errors, so HasError just tests presence, and reads return new lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Services
{
    public sealed class ErrorService : IErrorService
    {
        /// <summary>
        /// No key maps to an empty list, because Add ignores empty input and HasError depends on
        /// that.
        /// </summary>
        private readonly Dictionary<ErrorServiceKey, List<IErrorMessageModel>> _errorDictionary =
            new Dictionary<ErrorServiceKey, List<IErrorMessageModel>>();

        public bool HasError(ErrorServiceKey key)
        {
            return _errorDictionary.ContainsKey(key);
        }

        public bool HasError(HashSet<ErrorServiceKey> keys)
        {
            // Unlike the Errors overload, this throws if keys is null.
            return keys.Overlaps(_errorDictionary.Keys);
        }

        public IEnumerable<IErrorMessageModel> Errors(ErrorServiceKey key)
        {
            var results = new List<IErrorMessageModel>();
            // A missing key leaves errors null; returning a copy keeps callers from changing the
            // stored list.
            _errorDictionary.TryGetValue(key, out var errors);

            if (errors != null && errors.Any())
            {
                results.AddRange(errors);
            }

            return results;
        }

        public IEnumerable<IErrorMessageModel> Errors(HashSet<ErrorServiceKey> keys)
        {
            var results = new List<IErrorMessageModel>();

            if (keys == null)
            {
                return results;
            }

            // The lists are joined in the set's own enumeration order.
            foreach (var key in keys)
            {
                _errorDictionary.TryGetValue(key, out var errors);

                if (errors != null && errors.Any())
                {
                    results.AddRange(errors);
                }
            }

            return results;
        }

        /// <summary>
        /// A single error for the key, replacing its earlier errors.
        /// </summary>
        public void Add(ErrorServiceKey key, IErrorMessageModel error) => Add(key, new[] { error });

        /// <summary>
        /// Replaces rather than appends: Add(k, [a]) then Add(k, [b]) leaves only b. Empty input
        /// keeps the old errors and raises no event. The Remove comes first because Dictionary.Add
        /// throws on a key that already exists.
        /// </summary>
        public void Add(ErrorServiceKey key, IEnumerable<IErrorMessageModel> errors)
        {
            var errorList = errors.ToList();
            if (errorList.Any())
            {
                _errorDictionary.Remove(key);
                _errorDictionary.Add(key, errorList.ToList());

                OnPropertyChanged(new HashSet<ErrorServiceKey> { key }, "Errors");
            }
        }

        public void Remove(ErrorServiceKey key)
        {
            // The event is raised only when the key was actually present.
            if(_errorDictionary.Remove(key))
            {
                OnPropertyChanged(new HashSet<ErrorServiceKey> { key }, "Errors");
            }
        }

        public void Clear()
        {
            if(_errorDictionary.Any())
            {
                _errorDictionary.Clear();

                // Reports every enum value as changed, not only the keys that had errors.
                HashSet<ErrorServiceKey> keys = new HashSet<ErrorServiceKey>((ErrorServiceKey[])Enum.GetValues(typeof(ErrorServiceKey)));
                OnPropertyChanged(keys, "Errors");
            }
        }

        public event EventHandler<ErrorServicePropertyChangedEventArgs> PropertyChanged;

        private void OnPropertyChanged(HashSet<ErrorServiceKey> key, string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new ErrorServicePropertyChangedEventArgs(key, propertyName));
        }
    }
}
