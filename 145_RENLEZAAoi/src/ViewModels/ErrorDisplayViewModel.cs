/*
 * Shows the errors that an error service holds for a chosen set of keys, along with a title and a
 * colour that depend on the error level. Call one of the Initialize overloads first to set the
 * keys. After that, the service's PropertyChanged event refreshes the internal collection whenever
 * an Errors change touches any of those keys. Each refresh clears and refills the private
 * collection. It then raises change notices for the derived properties, because Title, ErrorLevel,
 * HasErrors and ForegroundColor are all computed from that collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services;

namespace RENLEZA.Aoi.ViewModels
{
    public class ErrorDisplayViewModel : BindableBase, IErrorDisplayViewModel
    {
        private readonly IErrorService _errorService;
        /// <summary>
        /// The mutable backing list; callers only see it through the read-only Errors wrapper.
        /// </summary>
        private readonly ObservableCollection<IErrorMessageModel> _errorsCollection =
            new ObservableCollection<IErrorMessageModel>();

        private HashSet<ErrorServiceKey> _keys;
        private string _title;
        private ErrorLevel _errorLevel;

        public ErrorDisplayViewModel(IErrorService errorService)
        {
            _errorService = errorService;
            // Subscribed in the constructor, but refreshes are ignored until Initialize sets
            // _keys.
            _errorService.PropertyChanged += ErrorServiceOnPropertyChanged;

            Errors = new ReadOnlyObservableCollection<IErrorMessageModel>(_errorsCollection);
        }

        public void Initialize(HashSet<ErrorServiceKey> keys, string title = null, ErrorLevel errorLevel = ErrorLevel.None)
        {
            _keys = keys;
            Title = title;
            ErrorLevel = errorLevel;
            UpdateInternalErrorCollection();
        }

        public void Initialize(ErrorServiceKey key, string title = null, ErrorLevel errorLevel = ErrorLevel.None)
        {
            // The single-key overload wraps the key in a one-element set so both overloads share
            // the same overlap check.
            _keys = new HashSet<ErrorServiceKey>(new List<ErrorServiceKey> { key });
            Title = title;
            ErrorLevel = errorLevel;
            UpdateInternalErrorCollection();
        }

        public ReadOnlyObservableCollection<IErrorMessageModel> Errors { get; }

        /// <summary>
        /// Reads the wrapper, which reflects the backing list, so it changes after each refresh.
        /// </summary>
        public bool HasErrors => Errors.Any();

        /// <summary>
        /// A title that is not blank wins. Otherwise the text follows the effective ErrorLevel,
        /// which can be derived from the errors rather than the stored value.
        /// </summary>
        public string Title
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_title))
                    return _title;

                switch (ErrorLevel)
                {
                    case ErrorLevel.Info:
                        return Resources.AoiViewInformation;
                    case ErrorLevel.Warning:
                        return Resources.AoiViewWarning;
                    case ErrorLevel.Error:
                        return Resources.AoiViewError;
                    default:
                        return string.Empty;
                }
            }
            private set => SetProperty(ref _title, value);
        }

        public ErrorLevel ErrorLevel
        {
            get
            {
                if (_errorLevel != ErrorLevel.None)
                    return _errorLevel;

                // With no explicit level, the highest level among the current errors is used,
                // going by the enum's underlying order. The cast to nullable makes Max return null
                // on an empty list instead of throwing, so no errors and no explicit level gives
                // Error.
                ErrorLevel? level = _errorsCollection.Max(e => (ErrorLevel?)e.ErrorLevel);
                return level ?? ErrorLevel.Error;
            }
            private set
            {
                SetProperty(ref _errorLevel, value);
                // ForegroundColor and Title both read ErrorLevel, so they are re-announced with
                // it.
                RaisePropertyChanged(nameof(ForegroundColor));
                RaisePropertyChanged(nameof(Title));
            }
        }

        public Brush ForegroundColor
        {
            get
            {
                switch (ErrorLevel)
                {
                    case ErrorLevel.Info:
                        return Brushes.DarkGreen;
                    case ErrorLevel.Warning:
                        return Brushes.Orange;
                    case ErrorLevel.Error:
                        return Brushes.Red;
                    default:
                        return Brushes.Black;
                }
            }
        }

        private void ErrorServiceOnPropertyChanged(object sender, ErrorServicePropertyChangedEventArgs e)
        {
            // All three conditions are needed: keys must be set, at least one changed key must be
            // shared, and only the Errors property triggers a reload.
            if ((_keys != null) && e.Keys.Overlaps(_keys) && string.Equals(e.PropertyName, nameof(IErrorService.Errors)))
            {
                UpdateInternalErrorCollection();
            }
        }

        private void UpdateInternalErrorCollection()
        {
            // A full clear then refill, rather than a diff, so the list always matches the
            // service's current answer for _keys.
            _errorsCollection.Clear();

            IEnumerable<IErrorMessageModel> errors = _errorService.Errors(_keys);
            _errorsCollection.AddRange(errors);

            // These are raised after the refill because each getter reads the new contents.
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(ErrorLevel));
            RaisePropertyChanged(nameof(HasErrors));
            RaisePropertyChanged(nameof(ForegroundColor));
        }
    }
}
