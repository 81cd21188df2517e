/*
 * Draws a busy indicator: twelve ellipses from the control template sit at 30-degree steps on a
 * circle, and a DispatcherTimer turns their canvas by 30 degrees per tick. OnApplyTemplate must
 * run first to find the named parts. Loaded then places the ellipses, and visibility changes start
 * or stop the timer, as does Unloaded. Speed sets the tick rate, and it is read only when the
 * timer starts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;

namespace FenveZa.Setup.Controls
{
    public class CTSpinner : CTPanel
    {
        #region Fields
        /// <summary>
        /// Created on the control's own Dispatcher, so Tick runs on the UI thread, where the
        /// RotateTransform may be changed.
        /// </summary>
        private readonly DispatcherTimer _spinnerTimer;

        /// <summary>
        /// Start turns this into a tick interval, so it acts as turns per minute: 12 ticks of 30
        /// degrees make one turn.
        /// </summary>
        public static readonly DependencyProperty SpeedProperty =
            DependencyProperty.Register(nameof(Speed), typeof(int), typeof(CTSpinner), new PropertyMetadata(60));
        #endregion

        #region Properties
        #region DOM Properties
        private Canvas _canvas;
        public Canvas Canvas => _canvas;

        /// <summary>
        /// Must be the canvas's RenderTransform itself, since any other transform type leaves this
        /// null and the dots stay still while the timer runs.
        /// </summary>
        private RotateTransform _spinnerRotateTransform;
        public RotateTransform SpinnerRotateTransform => _spinnerRotateTransform;

        private System.Windows.Shapes.Ellipse _item1;
        public System.Windows.Shapes.Ellipse Item1 => _item1;

        private System.Windows.Shapes.Ellipse _item2;
        public System.Windows.Shapes.Ellipse Item2 => _item2;

        private System.Windows.Shapes.Ellipse _item3;
        public System.Windows.Shapes.Ellipse Item3 => _item3;

        private System.Windows.Shapes.Ellipse _item4;
        public System.Windows.Shapes.Ellipse Item4 => _item4;

        private System.Windows.Shapes.Ellipse _item5;
        public System.Windows.Shapes.Ellipse Item5 => _item5;

        private System.Windows.Shapes.Ellipse _item6;
        public System.Windows.Shapes.Ellipse Item6 => _item6;

        private System.Windows.Shapes.Ellipse _item7;
        public System.Windows.Shapes.Ellipse Item7 => _item7;

        private System.Windows.Shapes.Ellipse _item8;
        public System.Windows.Shapes.Ellipse Item8 => _item8;

        private System.Windows.Shapes.Ellipse _item9;
        public System.Windows.Shapes.Ellipse Item9 => _item9;

        private System.Windows.Shapes.Ellipse _item10;
        public System.Windows.Shapes.Ellipse Item10 => _item10;

        private System.Windows.Shapes.Ellipse _item11;
        public System.Windows.Shapes.Ellipse Item11 => _item11;

        private System.Windows.Shapes.Ellipse _item12;
        public System.Windows.Shapes.Ellipse Item12 => _item12;

        #endregion

        #region Drawing Properties
        /// <summary>
        /// Fixed 100-unit layout: each dot is 100/6 ≈ 16.67 across with radius ≈ 8.33, and the dot
        /// centres lie on a circle of radius (100 − 16.67)/2 ≈ 41.67, so the dots touch the outer
        /// edge.
        /// </summary>
        public double Diameter => 100;
        public double ItemDiameter => Diameter / 6;
        public double ItemRadius => ItemDiameter / 2;
        public double ItemPositionRadius => (Diameter - ItemDiameter) / 2;
        #endregion

        #endregion

        #region Constructors
        public CTSpinner()
        {
            _spinnerTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
            _spinnerTimer.Tick += (s, e) =>
            {
                // Skipped when the template gave no RotateTransform. The modulo keeps Angle within
                // 0–330, so 330 + 30 wraps to 0.
                if(SpinnerRotateTransform != null)
                    SpinnerRotateTransform.Angle = (SpinnerRotateTransform.Angle + 30) % 360;
                return;
            };

            Loaded += (s, e) =>
            {
                OnLoaded();
                return;
            };

            Unloaded += (s, e) =>
            {
                Stop();
                return;
            };

            IsVisibleChanged += (s, e) =>
            {
                OnIsVisibleChanged((bool)e.NewValue);
                return;
            };
        }

        /// <summary>
        /// Points the default style key at this type so that WPF applies the theme style whose
        /// template supplies the named parts.
        /// </summary>
        static CTSpinner()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CTSpinner),
                new FrameworkPropertyMetadata(typeof(CTSpinner)));
        }
        #endregion

        #region Methods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must name its parts exactly Canvas and Item1 to Item12, and any part it
            // lacks is left null.
            _canvas = GetTemplateChild(nameof(Canvas)) as Canvas;
            _spinnerRotateTransform = _canvas?.RenderTransform as RotateTransform;
            _item1 = GetTemplateChild(nameof(Item1)) as System.Windows.Shapes.Ellipse;
            _item2 = GetTemplateChild(nameof(Item2)) as System.Windows.Shapes.Ellipse;
            _item3 = GetTemplateChild(nameof(Item3)) as System.Windows.Shapes.Ellipse;
            _item4 = GetTemplateChild(nameof(Item4)) as System.Windows.Shapes.Ellipse;
            _item5 = GetTemplateChild(nameof(Item5)) as System.Windows.Shapes.Ellipse;
            _item6 = GetTemplateChild(nameof(Item6)) as System.Windows.Shapes.Ellipse;
            _item7 = GetTemplateChild(nameof(Item7)) as System.Windows.Shapes.Ellipse;
            _item8 = GetTemplateChild(nameof(Item8)) as System.Windows.Shapes.Ellipse;
            _item9 = GetTemplateChild(nameof(Item9)) as System.Windows.Shapes.Ellipse;
            _item10 = GetTemplateChild(nameof(Item10)) as System.Windows.Shapes.Ellipse;
            _item11 = GetTemplateChild(nameof(Item11)) as System.Windows.Shapes.Ellipse;
            _item12 = GetTemplateChild(nameof(Item12)) as System.Windows.Shapes.Ellipse;
        }

        private void OnIsVisibleChanged(bool isVisible)
        {
            if (isVisible)
                Start();
            else
                Stop();
        }

        public int Speed
        {
            get => (int)GetValue(SpeedProperty);
            set => SetValue(SpeedProperty, value);
        }

        /// <summary>
        /// Needs all twelve ellipses, because SetItemPosition calls SetValue on the item with no
        /// null check.
        /// </summary>
        private void OnLoaded()
        {
            SetItemPosition(Item1, 0);
            SetItemPosition(Item2, 1);
            SetItemPosition(Item3, 2);
            SetItemPosition(Item4, 3);
            SetItemPosition(Item5, 4);
            SetItemPosition(Item6, 5);
            SetItemPosition(Item7, 6);
            SetItemPosition(Item8, 7);
            SetItemPosition(Item9, 8);
            SetItemPosition(Item10, 9);
            SetItemPosition(Item11, 10);
            SetItemPosition(Item12, 11);
        }

        private void SetItemPosition(DependencyObject item, int index)
        {
            // Sine gives the horizontal offset and cosine the vertical, both scaled by
            // ItemPositionRadius around the centre (50, 50) and shifted by ItemRadius so the dot's
            // centre lands on the circle. Index 0 gives Left 41.67 and Top 83.33 (bottom middle).
            // Index 3 gives Left 83.33 and Top 41.67 (right middle).
            item.SetValue(Canvas.LeftProperty,
                (Diameter / 2) + (System.Math.Sin(System.Math.PI * (index / 6.0)) * ItemPositionRadius) - ItemRadius);
            item.SetValue(Canvas.TopProperty,
                (Diameter / 2) + (System.Math.Cos(System.Math.PI * (index / 6.0)) * ItemPositionRadius) - ItemRadius);
        }

        private void Stop()
        {
            _spinnerTimer.Stop();
        }

        private void Start()
        {
            // 60000 / (12 × Speed) ms: Speed 60 gives 83.33 ms, so 12 ticks take one second. A
            // change to Speed applies only at the next Start.
            _spinnerTimer.Interval = System.TimeSpan.FromMilliseconds(60000.0 / (12.0 * Speed));
            _spinnerTimer.Start();
        }
        #endregion
    }
}
