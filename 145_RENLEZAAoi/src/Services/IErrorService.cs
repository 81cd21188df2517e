/*
 * Stores error message models grouped under ErrorServiceKey values. Queries and Add each take a
 * single key or a set of keys, with an overload of Add for one message or many. Remove works per
 * key, while Clear takes no key.
 */
using System;
using System.Collections.Generic;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Models;

namespace RENLEZA.Aoi.Services
{
    public interface IErrorService
    {
        bool HasError(ErrorServiceKey key);
        bool HasError(HashSet<ErrorServiceKey> keys);
        IEnumerable<IErrorMessageModel> Errors(ErrorServiceKey key);
        IEnumerable<IErrorMessageModel> Errors(HashSet<ErrorServiceKey> keys);
        void Add(ErrorServiceKey key, IEnumerable<IErrorMessageModel> errors);

        void Add(ErrorServiceKey key, IErrorMessageModel error);
        void Remove(ErrorServiceKey key);
        void Clear();
        /// <summary>
        /// This is its own PropertyChanged event with ErrorServicePropertyChangedEventArgs; the
        /// interface does not implement INotifyPropertyChanged.
        /// </summary>
        event EventHandler<ErrorServicePropertyChangedEventArgs> PropertyChanged;
    }
}
