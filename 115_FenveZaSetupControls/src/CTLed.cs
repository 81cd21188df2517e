/*
 * Holds two brushes for an LED-style indicator and can make it blink by swapping them on a
 * dispatcher timer. Blinking is started and stopped only from the IsActive change callback, and
 * only while Flashing is already true. Each tick exchanges the values of ActiveBrush and
 * InActiveBrush, so the blink shows through whatever reads those properties. After the timer
 * stops, the brushes keep the order the last tick left them in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace FenveZa.Setup.Controls
{
    public class CTLed : Control
    {
        /// <summary>
        /// Timer that swaps the brushes while blinking. It is null when not blinking, and a new
        /// timer replaces it on each start.
        /// </summary>
        private DispatcherTimer _timer;

        #region Dependency Properties


        public static readonly DependencyProperty InActiveBrushProperty =
            DependencyProperty.Register("InActiveBrush", typeof(Brush), typeof(CTLed),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ActiveBrushProperty =
            DependencyProperty.Register("ActiveBrush", typeof(Brush), typeof(CTLed),
                new PropertyMetadata(null));

        public static readonly DependencyProperty FlashingProperty =
            DependencyProperty.Register("Flashing", typeof(bool), typeof(CTLed),
                new PropertyMetadata(false));

        /// <summary>
        /// Read only when a timer is created, so a change takes effect at the next start. The
        /// default is 500 ms.
        /// </summary>
        public static readonly DependencyProperty FlashingIntervalProperty =
            DependencyProperty.Register("FlashingInterval", typeof(TimeSpan), typeof(CTLed),
                new PropertyMetadata(TimeSpan.FromMilliseconds(500)));

        /// <summary>
        /// The change callback is the only place blinking is started or stopped, because Flashing
        /// has no callback of its own.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(CTLed),
                new PropertyMetadata(false, OnActiveChanged));



        public bool IsActive
        {
            get { return (bool) GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public TimeSpan FlashingInterval
        {
            get { return (TimeSpan) GetValue(FlashingIntervalProperty); }
            set { SetValue(FlashingIntervalProperty, value); }
        }

        public bool Flashing
        {
            get { return (bool) GetValue(FlashingProperty); }
            set { SetValue(FlashingProperty, value); }
        }

        public Brush ActiveBrush
        {
            get { return (Brush) GetValue(ActiveBrushProperty); }
            set { SetValue(ActiveBrushProperty, value); }
        }

        public Brush InActiveBrush
        {
            get { return (Brush) GetValue(InActiveBrushProperty); }
            set { SetValue(InActiveBrushProperty, value); }
        }

        #endregion

        static CTLed()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CTLed),
                new FrameworkPropertyMetadata(typeof(CTLed)));
        }

        private static void OnActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not CTLed led) return;
            // Example: with Flashing true, setting IsActive to true starts the timer and setting
            // it to false stops it. With Flashing false, IsActive changes leave any timer alone.
            if (led.Flashing)
                led.SetFlashing(e.NewValue is bool v && v);
        }

        private void SetFlashing(bool flashing)
        {
            if (flashing)
            {
                // Any running timer is stopped before it is replaced, so only one timer swaps the
                // brushes.
                _timer?.Stop();
                _timer = new DispatcherTimer()
                {
                    Interval = FlashingInterval
                };
                _timer.Tick += (sender, args) =>
                {
                    // Both values are read before either is written, so the two brushes are
                    // exchanged. With a 500 ms interval, each brush holds one role for 500 ms.
                    var currentActive = ActiveBrush;
                    var currentInActive = InActiveBrush;

                    ActiveBrush = currentInActive;
                    InActiveBrush = currentActive;
                };

                _timer.Start();
            }
            else
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer = null;
                }
            }

        }
    }
}
