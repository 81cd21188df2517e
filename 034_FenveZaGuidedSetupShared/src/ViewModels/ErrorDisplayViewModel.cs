/*
 * Shows the errors an error service holds for a set of keys, with a title and a brush chosen from
 * the error level. Initialize stores the keys and an optional fixed title and level, then fills
 * the internal collection. After that, each Errors change the service reports for an overlapping
 * key refills it. Views read Errors through a read-only wrapper over that same collection, so
 * every refill shows up there directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Properties;
using FenveZa.GuidedSetup.Shared.Services;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.ViewModels
{
    public class ErrorDisplayViewModel : BindableBase, IErrorDisplayViewModel
    {
        private readonly IErrorService _errorService;
        private readonly ObservableCollection<IErrorMessageModel> _errorsCollection = new ();
        /// <summary>
        /// Null until Initialize runs. While it is null, the change handler ignores every event.
        /// </summary>
        private HashSet<ErrorServiceKey> _keys;
        private string _title;
        private ErrorLevel _errorLevel;

        public ErrorDisplayViewModel(IErrorService errorService)
        {
            _errorService = errorService;
            // Subscribed before Initialize runs, so events that arrive earlier are dropped by the
            // null-key check.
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
            // Wraps the single key in a set, so both overloads share the same overlap test and
            // lookup.
            _keys = new HashSet<ErrorServiceKey>(new List<ErrorServiceKey> { key });

            Title = title;
            ErrorLevel = errorLevel;

            UpdateInternalErrorCollection();
        }

        public ReadOnlyObservableCollection<IErrorMessageModel> Errors { get; }

        public bool HasErrors => Errors.Any();

        public string Title
        {
            get
            {
                // A non-blank title given to Initialize wins. Otherwise the text follows
                // ErrorLevel, and any level other than Info, Warning or Error gives an empty
                // string.
                if (!string.IsNullOrWhiteSpace(_title))
                {
                    return _title;
                }

                switch (ErrorLevel)
                {
                    case ErrorLevel.Info: return Resources.AoiViewInformation;
                    case ErrorLevel.Warning: return Resources.AoiViewWarning;
                    case ErrorLevel.Error: return Resources.AoiViewError;
                }

                return string.Empty;
            }
            private set { SetProperty(ref _title, value); }
        }

        public ErrorLevel ErrorLevel
        {
            get
            {
                // A level given to Initialize wins. Otherwise the highest level among the current
                // errors is used, comparing the enum's underlying values, so Info and Warning
                // errors together give Warning. With no errors, Max over nullables returns null
                // and the level falls back to Error.
                if (_errorLevel != ErrorLevel.None)
                {
                    return _errorLevel;
                }

                var result = _errorsCollection.Max(e => e.ErrorLevel as ErrorLevel?);

                return result ?? ErrorLevel.Error;
            }
            private set
            {
                // Title and ForegroundColor are both worked out from ErrorLevel, so their bindings
                // are notified as well.
                SetProperty(ref _errorLevel, value);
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
                    case ErrorLevel.Info: return Brushes.DarkGreen;
                    case ErrorLevel.Warning: return Brushes.Orange;
                    case ErrorLevel.Error: return Brushes.Red;
                }

                return Brushes.Black;
            }
        }

        private void ErrorServiceOnPropertyChanged(object sender, ErrorServicePropertyChangedEventArgs e)
        {
            // Refills only when the event's keys share at least one key with this view's keys and
            // the changed property is Errors.
            if (_keys != null && e.Keys.Overlaps(_keys) && string.Equals(e.PropertyName, nameof(ErrorService.Errors)))
            {
                UpdateInternalErrorCollection();
            }
        }

        private void UpdateInternalErrorCollection()
        {
            // The list is rebuilt in full rather than compared, so the Clear first raises a reset
            // to bound views.
            _errorsCollection.Clear();

            var errors = _errorService.Errors(_keys);
            _errorsCollection.AddRange(errors);

            // When the level was not fixed, ErrorLevel, Title and ForegroundColor all follow the
            // errors' maximum level, so each is raised again along with HasErrors.
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(ErrorLevel));
            RaisePropertyChanged(nameof(HasErrors));
            RaisePropertyChanged(nameof(ForegroundColor));
        }
    }
}
