/*
 * Error store keyed by ErrorServiceKey: add errors per key, remove one key or clear all, and query
 * one key or a set of keys. Its PropertyChanged event uses its own typed arguments, not
 * INotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;

using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Models;

namespace FenveZa.GuidedSetup.Shared.Services
{
    public interface IErrorService
    {
        bool HasError(ErrorServiceKey key);

        bool HasError(HashSet<ErrorServiceKey> keys);

        IEnumerable<IErrorMessageModel> Errors(ErrorServiceKey key);

        IEnumerable<IErrorMessageModel> Errors(HashSet<ErrorServiceKey> keys);

        void Add(ErrorServiceKey key, IEnumerable<IErrorMessageModel> errors);

        void Remove(ErrorServiceKey key);

        void Clear();

        event EventHandler<ErrorServicePropertyChangedEventArgs> PropertyChanged;
    }
}
