/*
 * Shows a text label in a WPF user control, with border and background colours and font weight
 * following one of four T_STATE values, and can pulse its opacity while Blink is on. The State and
 * Blink setters both call DisplayState, which repaints and then starts or stops a 100 ms
 * DispatcherTimer. Only the timer's Tick handler drives the pulse, through the shared
 * _PulseCounter and the Opacity of the two controls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace FenveZa.Setup.Controls.Tuning
{
    /// <summary>
    /// Interaction logic for StatePanel.xaml
    /// </summary>
    public partial class StatePanel : UserControl
    {
        #region Constructor

        public StatePanel()
        {
            InitializeComponent();

            // The timer must exist before State is set below, because DisplayState stops it when
            // Blink is false.
            _Timer = new DispatcherTimer();
            _Timer.Tick += _Timer_Tick;
            _Timer.Interval = new System.TimeSpan(0, 0, 0, 0, 100);

            // Applies the SUCCESS colours at startup; otherwise no state colours are applied until
            // State is first assigned.
            State = T_STATE.SUCCESS;
        }

        #endregion

        #region Public Properties

        public bool Blink
        {
            get
            {
                return _Blink;
            }
            set
            {
                // Repaints only on a change, whereas State repaints on every assignment, even with
                // the same value.
                if (_Blink != value)
                {
                    _Blink = value;
                    this.DisplayState();
                }
            }
        }

        public string Text
        {
            get
            {
                // Returns null when the label's Content is not a string.
                string sContent = this.labelText.Content as string; 
                return sContent;
            }
            set
            {
                this.labelText.Content = value;
            }
        }

        /// <summary>
        /// Sets the inner label's font size, not the control's own.
        /// </summary>
        public double FontSize
        {
            get
            {
                return this.labelText.FontSize;
            }
            set
            {
                this.labelText.FontSize = value;
            }
        }

        /// <summary>
        /// A value set here is replaced the next time DisplayState runs, because each state assigns
        /// its own weight.
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                return this.labelText.FontWeight; ;
            }
            set
            {
                this.labelText.FontWeight = value;
            }
        }

        public enum T_STATE
        {
            INFORMATION, WARNING, ERROR, SUCCESS
        }

        public T_STATE State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
                this.DisplayState();
            }
        }

        #endregion

        #region Private Member Data

        /// <summary>
        /// Counts the ticks left in the hold phase of a pulse; 0 means the opacity is rising.
        /// </summary>
        int _PulseCounter;

        private T_STATE _State;

        private DispatcherTimer _Timer;

        private bool _Blink;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Each tick either counts down the hold or raises opacity by 0.08. Starting at 0.5,
        /// opacity reaches 0.98 after six ticks and 1.06 on the seventh, which starts a 10-tick
        /// hold of about one second. When the hold ends, both controls drop back to 0.5 and the
        /// rise starts again.
        /// </summary>
        void _Timer_Tick(object sender, System.EventArgs e)
        {
            if (_PulseCounter > 0)
            {
                _PulseCounter--;
                if (_PulseCounter == 0)
                {
                    this.labelBackground.Opacity = 0.5;
                    this.borderMain.Opacity = 0.5;
                }
                return;
            }

            var dOpacity = this.labelBackground.Opacity;
            dOpacity += 0.08;

            if (dOpacity >= 1.0)
            {
                _PulseCounter = 10;
            }

            this.labelBackground.Opacity = dOpacity;
            this.borderMain.Opacity = dOpacity;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each state uses a darker shade of its fill colour for the border, black text, and its
        /// own font weight.
        /// </summary>
        private void DisplayState()
        {
            switch (_State)
            {
                case T_STATE.SUCCESS:
                    this.borderMain.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 38, 159, 66));
                    this.labelBackground.Background = new SolidColorBrush(Color.FromArgb(255, 40, 167, 69));
                    this.labelText.Foreground = Brushes.Black;
                    this.labelText.FontWeight = FontWeights.Normal;
                    break;

                case T_STATE.ERROR:
                    this.borderMain.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 163, 29, 43));
                    this.labelBackground.Background = new SolidColorBrush(Color.FromArgb(255, 220, 53, 69));
                    this.labelText.Foreground = Brushes.Black;
                    this.labelText.FontWeight = FontWeights.Bold;
                    break;

                case T_STATE.INFORMATION:
                    this.borderMain.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 83, 174));
                    this.labelBackground.Background = new SolidColorBrush(Color.FromArgb(255, 0, 123, 255));
                    this.labelText.Foreground = Brushes.Black;
                    this.labelText.FontWeight = FontWeights.Normal;
                    break;

                case T_STATE.WARNING:
                    this.borderMain.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 191, 143, 0));
                    this.labelBackground.Background = new SolidColorBrush(Color.FromArgb(255, 255, 193, 7));
                    this.labelText.Foreground = Brushes.Black;
                    this.labelText.FontWeight = FontWeights.DemiBold;
                    break;
            }

            if (this.Blink)
            {
                // A counter of 1 makes the first tick end a hold at once, dropping opacity to 0.5
                // so every pulse starts from the same level.
                _PulseCounter = 1;
                _Timer.Start();
            }
            else
            {
                // Restores full opacity, since the timer may have stopped mid-pulse.
                _Timer.Stop();
                this.labelBackground.Opacity = 1.0;
                this.borderMain.Opacity = 1.0;
            }
        }
        #endregion
    }
}
