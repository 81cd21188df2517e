using System;
using System.Linq;

namespace FenveZa.DeviceSupport.Diagnostics.Trips
{
    /// <summary>
    /// Base class for trip models.
    /// </summary>
    public abstract class TripBase : FenveZa.Diagnostics.IHealthElement, System.ComponentModel.INotifyPropertyChanged
    {
        private string _caption;
        private string _display;
        private string[] _suggestions;
        private string _summary;

        /// <summary>
        /// Initializes a new instance of the <see cref="TripBase"/> class.
        /// </summary>
        internal TripBase()
        {
            // Suggestions start as an empty array rather than null, so readers can enumerate them
            // without a null check.
            _suggestions = Array.Empty<string>();
        }
        
        /// <inheritdoc />
        public string Caption
        {
            get => _caption;
            protected internal set
            {
                // Each setter raises PropertyChanged only when the value actually changes. String
                // == compares contents ordinally, so assigning an equal string raises nothing.
                if (_caption == value) { return; }
                _caption = value;
                OnPropertyChanged();
            }
        }

        /// <inheritdoc />
        public string Display
        {
            get => _display;
            protected internal set
            {
                if (_display == value) { return; }
                _display = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the suggestions to diagnose the cause of this trip.
        /// </summary>
        /// <value>
        /// The suggestions.
        /// </value>
        public string[] Suggestions
        {
            get => _suggestions;
            protected internal set
            {
                // Arrays are compared element by element. Assigning a different array with the
                // same contents keeps the old one and raises no notification.
                if (_suggestions?.SequenceEqual(value) == true) { return; }
                _suggestions = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the summary describing the problem that caused the trip.
        /// </summary>
        /// <value>
        /// The summary.
        /// </value>
        public string Summary
        {
            get => _summary;
            protected internal set
            {
                if (_summary == value) { return; }
                _summary = value;
                OnPropertyChanged();
            }
        }

        #region INotifyPropertyChanged implementation
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            // CallerMemberName fills in the calling property's name, so setters call this with no
            // argument. The null-conditional invoke skips raising when there are no subscribers.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
