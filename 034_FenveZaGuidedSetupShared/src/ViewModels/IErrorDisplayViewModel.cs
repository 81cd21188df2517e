/*
 * Defines a view model that shows error messages tied to error service keys, with a title, an
 * error level and a foreground brush. Errors is read-only to callers, while HasErrors and
 * PropertyChanged let a view follow changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Models;

namespace FenveZa.GuidedSetup.Shared.ViewModels
{
    public interface IErrorDisplayViewModel
    {
        string Title { get; }
        ErrorLevel ErrorLevel { get; }
        Brush ForegroundColor { get; }
        ReadOnlyObservableCollection<IErrorMessageModel> Errors { get; }
        bool HasErrors { get; }

        void Initialize(ErrorServiceKey key, string title = null, ErrorLevel errorLevel = ErrorLevel.None);

        /// <summary>
        /// Takes a HashSet, so a key passed twice counts once; title and level default to null and
        /// None.
        /// </summary>
        void Initialize(HashSet<ErrorServiceKey> keys, string title = null, ErrorLevel errorLevel = ErrorLevel.None);

        event PropertyChangedEventHandler PropertyChanged;
    }
}
