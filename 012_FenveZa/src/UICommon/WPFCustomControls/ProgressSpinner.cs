using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Threading;

namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// This class represents a simple progress spinner control.
    /// </summary>
    [ToolboxItem(true)]
    public class ProgressSpinner : Control
    {
        #region Member Data

        /// <summary>
        /// The number of milliseconds between movements of the spinner.
        /// </summary>
        private const int SpinTimeMs = 75;

        /// <summary>
        /// Timer used for the animation.
        /// </summary>
        private readonly DispatcherTimer _animationTimer;

        /// <summary>
        /// The rotate transform of the 'counter' element of the spinner.
        /// </summary>
        private RotateTransform _spinnerRotate;

        #endregion Member Data

        #region Properties

        /// <summary>
        /// The time in milliseconds to wait between spinner movements.
        /// </summary>
        public int SpinnerSpeed
        {
            get { return (int)GetValue(SpinnerSpeedProperty); }
            set { SetValue(SpinnerSpeedProperty, value); }
        }

        /// <summary>
        /// A flag to represent whether the progress spinner is animating or is stationary.
        /// </summary>
        public bool IsSpinning
        {
            get { return (bool)GetValue(IsSpinningProperty); }
            set
            {
                if (value != IsSpinning)
                {
                    SetValue(IsSpinningProperty, value);
                }
            }
        }

        #endregion Properties

        #region Dependency Properties

        /// <summary>
        /// The spinner speed.
        /// </summary>
        public static readonly DependencyProperty SpinnerSpeedProperty =
            DependencyProperty.Register("SpinnerSpeed", typeof(int), typeof(ProgressSpinner),
                new UIPropertyMetadata(SpinTimeMs, OnSpinnerSpeedChanged));

        /// <summary>
        /// Is Spinning yes or no?
        /// </summary>
        public static readonly DependencyProperty IsSpinningProperty =
            DependencyProperty.Register("IsSpinning", typeof(bool), typeof(ProgressSpinner),
                new UIPropertyMetadata(true, OnIsSpinningChanged));

        #endregion Dependency Properties

        #region Constructors

        /// <summary>
        /// Static constructor.
        /// </summary>
        static ProgressSpinner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ProgressSpinner),
                new FrameworkPropertyMetadata(typeof(ProgressSpinner)));
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ProgressSpinner()
            : base()
        {
            Unloaded += OnUnloaded;
            IsVisibleChanged += OnVisibleChanged;
            // Ticks run at ContextIdle priority, behind input and rendering. The default
            // IsSpinning of true raises no change callback, so the timer first starts from
            // OnVisibleChanged.
            _animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher) { Interval = TimeSpan.FromMilliseconds(SpinTimeMs) };
        }

        #endregion Constructors

        /// <summary>
        /// Called when an apply template action is invoked.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This function is long because we need to set every part of the spin control.")]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain these named elements, because the casts throw otherwise.
            _spinnerRotate = (RotateTransform)Template.FindName("_spinnerRotate", this);

            // The step is a tenth of a turn, but only nine circles are placed, leaving one slot
            // empty. Circle k sits at angle π + k·36°, so circle 0 is at Left 50, Top 0.
            SetPosition((DependencyObject)Template.FindName("_circle0", this), Math.PI, 0, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle1", this), Math.PI, 1, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle2", this), Math.PI, 2, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle3", this), Math.PI, 3, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle4", this), Math.PI, 4, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle5", this), Math.PI, 5, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle6", this), Math.PI, 6, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle7", this), Math.PI, 7, (Math.PI * 2) / 10.0);
            SetPosition((DependencyObject)Template.FindName("_circle8", this), Math.PI, 8, (Math.PI * 2) / 10.0);
        }

        /// <summary>
        /// Called when the spinner speed is changed.
        /// This function validates the spinner speed.
        /// </summary>
        private static void OnSpinnerSpeedChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ProgressSpinner ctrl)
            {
                // Negative values throw. Zero is allowed.
                if ((int)e.NewValue < 0)
                    throw new ArgumentOutOfRangeException("SpinnerSpeed");

                ctrl._animationTimer.Interval = TimeSpan.FromMilliseconds((int)e.NewValue);
            }
        }

        /// <summary>
        /// Called when the value of the IsSpinning property changes.  This then
        /// sets the animation to start or stop.
        /// </summary>
        private static void OnIsSpinningChanged(
                    DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ProgressSpinner ctrl)
            {
                if ((bool)e.NewValue)
                    ctrl.Start();
                else
                    ctrl.Stop();
            }
        }

        /// <summary>
        /// Sets the position of the given shape to an offset around a circle, with a
        /// given x and y offset (the radius essentially).
        /// </summary>
        /// <param name="ellipse"></param>
        /// <param name="offset"></param>
        /// <param name="posOffSet"></param>
        /// <param name="step"></param>
        private static void SetPosition(DependencyObject ellipse, double offset, double posOffSet, double step)
        {
            // Each circle sits on a radius of 50 around (50, 50), within a 0 to 100 box. For angle
            // π + 36°, Left = 50 − 0.588·50 ≈ 20.6 and Top = 50 − 0.809·50 ≈ 9.5.
            ellipse.SetValue(Canvas.LeftProperty, 50.0 + Math.Sin(offset + posOffSet * step) * 50.0);
            ellipse.SetValue(Canvas.TopProperty, 50.0 + Math.Cos(offset + posOffSet * step) * 50.0);
        }

        /// <summary>
        /// Starts the animation spinning.
        /// </summary>
        private void Start()
        {
            if (!_animationTimer.IsEnabled)
            {
                // The tick handler is attached only when starting and removed when stopping, so it
                // is never attached twice.
                _animationTimer.Tick += OnAnimationTick;
                _animationTimer.Start();
            }
        }

        /// <summary>
        /// Stops the animation spinning.
        /// </summary>
        private void Stop()
        {
            if (_animationTimer.IsEnabled)
            {
                _animationTimer.Stop();
                _animationTimer.Tick -= OnAnimationTick;
            }
        }

        /// <summary>
        /// Called to move the animation forward one step.
        /// </summary>
        private void OnAnimationTick(object sender, EventArgs e)
        {
            if (_spinnerRotate != null)
            {
                // 36° is one circle slot, so ten ticks make a full turn, or 750 ms at the default
                // 75 ms.
                _spinnerRotate.Angle = (_spinnerRotate.Angle + 36) % 360;
            }
        }

        /// <summary>
        /// Called when the control is unloaded.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Stop the spinner when we close.
            Stop();
        }

        /// <summary>
        /// Called when visiblility of the control changes.  This will start or stop the
        /// animation as necessary.
        /// </summary>
        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the control stops the timer even while IsSpinning stays true. Showing it
            // again restarts the timer only if IsSpinning is true.
            if ((bool)e.NewValue && IsSpinning)
                Start();
            else
                Stop();
        }
    }
}
