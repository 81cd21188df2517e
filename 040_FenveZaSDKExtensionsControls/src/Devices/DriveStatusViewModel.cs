namespace FenveZa.SDK.Extensions.Controls.Devices
{

    #region Using Directives

    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;

    using FenveZa.JetBrains.Annotations;
    using FenveZa.Parameters;
    using FenveZa.SDK.Extensions.Controls.Devices.LedStateCalculators;

    #endregion

    /// <summary>
    /// View model for a drive status (green/amber/red LED)
    /// </summary>
    public sealed class DriveStatusViewModel : INotifyPropertyChanged
    {
        [NotNull]
        private readonly IParameter _parameter;

        [NotNull]
        private readonly ILedStateCalculator _ledStateCalculator;

        private readonly string _caption;

        private LedState _ledState;

        private Brush _ledOnColour;


        /// <summary>
        /// Initializes a new instance of the <see cref="DriveStatusViewModel" /> class.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="ledStateCalculator">
        /// Associated LED state calculator.
        /// </param>
        /// <param name="caption">
        /// The caption.
        /// </param>
        /// <param name="ledOnColour">
        /// LED colour when "On"
        /// </param>
        public DriveStatusViewModel([NotNull] IParameter parameter, [NotNull] ILedStateCalculator ledStateCalculator, string caption = "", Brush ledOnColour = null)
        {
            _parameter = parameter;
            _ledStateCalculator = ledStateCalculator;
            _caption = caption;
            // Reads the initial state before subscribing below. No handler can be attached yet, so
            // this assignment raises no change notification.
            this.UpdateLedState();
            // A null colour falls back to a new red brush, so the property never returns null.
            _ledOnColour = ledOnColour != null ? ledOnColour : new SolidColorBrush(Colors.Red);
            // From here on, each State notification from the calculator re-reads the state.
            _ledStateCalculator.PropertyChanged += this.LedStateOnPropertyChanged;
        }

        public Brush ledOnColour
        {
            get
            {
                return _ledOnColour;
            }
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>       
        public string Caption
        {
            get
            {
                // A null or empty caption falls back to the parameter's own caption, which is read
                // again on every get.
                if (!string.IsNullOrEmpty(_caption))
                {
                    return _caption;
                }

                return _parameter.Caption;
            }
        }

        /// <summary>
        /// Gets the LED state.
        /// </summary>        
        public LedState LedState
        {
            get { return _ledState; }
            private set
            {
                // Equal values are dropped here, so repeated notifications from the calculator
                // reach the screen only when the state really differs.
                if (_ledState == value)
                {
                    return;
                }

                _ledState = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void LedStateOnPropertyChanged([NotNull] object sender, [NotNull] PropertyChangedEventArgs e)
        {
            // Other property names raised by the calculator are ignored.
            if (e.PropertyName == nameof(ILedStateCalculator.State))
            {
                this.UpdateLedState();
            }
        }

        /// <summary>
        /// Updates the LED state.
        /// </summary>
        private void UpdateLedState()
        {
            var ledState =  _ledStateCalculator.State;
            this.LedState = ledState;
        }

        #region << INotifyPropertyChanged >>

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion << INotifyPropertyChanged >>
    }
}
