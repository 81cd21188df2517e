using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenveZa.Setup.Controls.Scope
{
    /// <summary>
    /// Interaction logic for MotionProfileControl.xaml
    /// </summary>
    public partial class MotionProfileControl : UserControl
    {
        #region variables
            private CTArrowLine _lineXAxis;
            private CTArrowLine _lineYAxis;
            private Line _lineProfileSpeedPositive;
            private Line _lineProfileSpeedNegative;
            private TextBlock _textProfileSpeedPositive;
            /// <summary>
            /// Created by the first DrawProfile call that has points, then reused. PopulatePath
            /// replaces its segments in place.
            /// </summary>
            private Path _profilePath = null;

            /// <summary>
            /// Each margin is 1% of the canvas size on its side. Example: a 500 px wide canvas gets
            /// 5 px left and right.
            /// </summary>
            private double _leftMarginProportion = 0.01;
            private double _rightMarginProportion = 0.01;
            private double _topMarginProportion = 0.01;
            private double _bottomMarginProportion = 0.01;

            /// <summary>
            /// Must agree with OnValidateAccelRate. The shrink loop in
            /// ApplyMinimumsForCycleTimeChange stops at these floors, so it never writes a value
            /// the validator rejects.
            /// </summary>
            private const double MIN_ACCEL_TIME_SECONDS = 0.1;
            private const double MIN_DECEL_TIME_SECONDS = 0.1;
            /// <summary>
            /// Each shrink pass takes this much off both accel and decel. That lowers the minimum
            /// cycle time by 0.02 s, or by 0.04 s in BiPolar mode.
            /// </summary>
            private const double DELTA_ACCEL_TIME_SECONDS = 0.01;
            /// <summary>
            /// Upper limit on the cycle time, applied only when accel or decel changes would need
            /// more than this.
            /// </summary>
            private const double MAX_CYCLE_TIME = 20.0;

            /// <summary>
            /// Set while this control writes its own accel, decel or cycle values.
            /// ApplyMinimumsForAccelDecelTimeChange then skips its check, so the two enforcement
            /// paths do not undo each other.
            /// </summary>
            private bool _blockMinCycleTimeEnforcement = false;
        #endregion //variables


        #region Properties - Static
            /// <summary>
            /// With the defaults (BiPolar on, 5 s cycle, 0.2 s ramps) the minimum cycle is (0.2 +
            /// 0.2 + 0.4) * 2 = 1.6 s.
            /// </summary>
            public static readonly DependencyProperty BiPolarProperty =
                DependencyProperty.Register("BiPolar", typeof(bool), typeof(MotionProfileControl)
                    , new PropertyMetadata(true, OnChangedCallBack));

            /// <summary>
            /// Must stay above zero because SecondsToPixels divides by it. A rejected value makes
            /// SetValue throw ArgumentException.
            /// </summary>
            public static readonly DependencyProperty CycleTimeSecondsProperty =
                DependencyProperty.Register("CycleTimeSeconds", typeof(double), typeof(MotionProfileControl)
                    , new PropertyMetadata(5.0, OnChangedCallBack), OnValidateNonZeroDouble);

            /// <summary>
            /// Accel and decel both use the MIN_ACCEL_TIME_SECONDS floor through the same
            /// validator.
            /// </summary>
            public static readonly DependencyProperty AccelTimeSecondsProperty =
                DependencyProperty.Register("AccelTimeSeconds", typeof(double), typeof(MotionProfileControl)
                    , new PropertyMetadata(0.2, OnChangedCallBack), OnValidateAccelRate);

            public static readonly DependencyProperty DecelTimeSecondsProperty =
                DependencyProperty.Register("DecelTimeSeconds", typeof(double), typeof(MotionProfileControl)
                    , new PropertyMetadata(0.2, OnChangedCallBack), OnValidateAccelRate);

            public static readonly DependencyProperty AxisLineColorProperty =
                DependencyProperty.Register("AxisLineColor", typeof(Color), typeof(MotionProfileControl)
                    , new PropertyMetadata(Colors.SlateGray, OnChangedCallBack));

            public static readonly DependencyProperty ProfileLineColorProperty = 
                DependencyProperty.Register("ProfileLineColor", typeof(Color), typeof(MotionProfileControl)
                    , new PropertyMetadata(Colors.Navy, OnChangedCallBack));

            public static readonly DependencyProperty ProfileSpeedLineColorProperty =
                DependencyProperty.Register("ProfileSpeedLineColor", typeof(Color), typeof(MotionProfileControl)
                    , new PropertyMetadata(Colors.LightSlateGray, OnChangedCallBack));

            /// <summary>
            /// Zero is allowed for the thicknesses and hides the matching lines instead of drawing
            /// them.
            /// </summary>
            public static readonly DependencyProperty AxisLineThicknessProperty =
                DependencyProperty.Register("AxisLineThickness", typeof(double), typeof(MotionProfileControl)
                    , new PropertyMetadata(2.0, OnChangedCallBack), OnValidateGreaterThanOrEqualZeroDouble);

            public static readonly DependencyProperty ProfileLineThicknessProperty =
                DependencyProperty.Register("ProfileLineThickness", typeof(double), typeof(MotionProfileControl)
                    , new PropertyMetadata(3.0, OnChangedCallBack), OnValidateGreaterThanOrEqualZeroDouble);

            public static readonly DependencyProperty ProfileSpeedLineThicknessProperty =
                DependencyProperty.Register("ProfileSpeedLineThickness", typeof(double), typeof(MotionProfileControl)
                    , new PropertyMetadata(1.0, OnChangedCallBack), OnValidateGreaterThanOrEqualZeroDouble);

            /// <summary>
            /// Range is 0 to 50 inclusive. At 50 the ramp has no constant-acceleration stretch, and
            /// 0 is drawn as 0.1.
            /// </summary>
            public static readonly DependencyProperty RampPercentageProperty =
                DependencyProperty.Register("RampPercentage", typeof(double), typeof(MotionProfileControl)
                    , new PropertyMetadata(50.0, OnChangedCallBack), OnValidateRampPercentage);
        #endregion Properties - Static

        #region Delegates
            /// <summary>
            /// Carries the previous and new cycle time in seconds. OnChangedCallBack describes the
            /// order in which it is raised.
            /// </summary>
            public delegate void CycleTimeUpdatedEventHandler(object sender, double oldValue, double newValue);
            public delegate void BiPolarUpdatedEventHandler(object sender, bool oldValue, bool newValue);
        #endregion //Delegates

        #region Events
            public event CycleTimeUpdatedEventHandler CycleTimeUpdated;
            public event BiPolarUpdatedEventHandler BiPolarUpdated;
        #endregion //Events


        #region PropertyChanged notification
            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
            {
                if (EqualityComparer<T>.Default.Equals(field, value)) return false;
                field = value;
                OnPropertyChanged(propertyName);
                return true;
            }
        #endregion //PropertyChanged notification


        #region Validate properties
            private static bool OnValidateRampPercentage(object value)
            {
                double rampPercentage = (double)value;
                return rampPercentage >= 0.0 && rampPercentage <= 50.0;
            }

            private static bool OnValidateAccelRate(object value)
            {
                double accelTimeSeconds = (double)value;
                return accelTimeSeconds >= MIN_ACCEL_TIME_SECONDS;
            }

            private static bool OnValidateNonZeroDouble(object value)
            {
                return (double)value > 0;
            }

            private static bool OnValidateGreaterThanOrEqualZeroDouble(object value)
            {
                return (double)value >= 0;
            }

            /// <summary>
            /// Every property change lands here. Consistency is enforced first, then events are
            /// raised, then the profile is redrawn. Nested SetValue calls made during enforcement
            /// re-enter this callback and redraw as well.
            /// </summary>
            private static void OnChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
                MotionProfileControl ctl = sender as MotionProfileControl;
                if (ctl != null)
                {
                    if (e.Property == BiPolarProperty)
                    {
                        // Toggling BiPolar doubles or halves the minimum cycle time, so it can
                        // force a cycle or ramp change. Any nested CycleTimeUpdated from that is
                        // raised before BiPolarUpdated.
                        ctl.ApplyMinimumsForCycleTimeChange();

                        if (ctl.BiPolarUpdated != null)
                        {
                            bool oldValue = (bool)e.OldValue;
                            bool newValue = (bool)e.NewValue;
                            if (oldValue != newValue)
                            {
                                ctl.BiPolarUpdated(ctl, oldValue, newValue);
                            }
                        }
                    }
                    else if (e.Property == CycleTimeSecondsProperty)
                    {
                        // This may raise CycleTimeSeconds to the minimum. The nested callback then
                        // raises CycleTimeUpdated for that correction before this outer call
                        // raises its event with the value now in effect.
                        ctl.ApplyMinimumsForCycleTimeChange();

                        if (ctl.CycleTimeUpdated != null)
                        {
                            double oldValue = (double)e.OldValue;
                            double newValue = ctl.CycleTimeSeconds;
                            if (oldValue != newValue)
                            {
                                ctl.CycleTimeUpdated(ctl, oldValue, newValue);
                            }
                        }
                    }
                    else if (e.Property == AccelTimeSecondsProperty || e.Property == DecelTimeSecondsProperty)
                    {
                        ctl.ApplyMinimumsForAccelDecelTimeChange();
                    }

                    // Does nothing until Loaded has created the drawing objects.
                    ctl.DrawProfile();
                }
            }
        #endregion //Validate properties

        #region Properties
            public Color ProfileLineColor
            {
                get { return (Color)GetValue(ProfileLineColorProperty); }
                set { SetValue(ProfileLineColorProperty, value); }
            }

            public double ProfileLineThickness
            {
                get { return (double)GetValue(ProfileLineThicknessProperty); }
                set { SetValue(ProfileLineThicknessProperty, value); }
            }

            public Color ProfileSpeedLineColor
            {
                get { return (Color)GetValue(ProfileSpeedLineColorProperty); }
                set { SetValue(ProfileSpeedLineColorProperty, value); }
            }
            
            public double ProfileSpeedLineThickness
            {
                get { return (double)GetValue(ProfileSpeedLineThicknessProperty); }
                set { SetValue(ProfileSpeedLineThicknessProperty, value); }
            }
            
            public Color AxisLineColor
            {
                get { return (Color)GetValue(AxisLineColorProperty); }
                set { SetValue(AxisLineColorProperty, value); }
            }
            
            public double AxisLineThickness
            {
                get { return (double)GetValue(AxisLineThicknessProperty); }
                set { SetValue(AxisLineThicknessProperty, value); }
            }

            public double CycleTimeSeconds
            {
                get { return (double)GetValue(CycleTimeSecondsProperty); }
                set { SetValue(CycleTimeSecondsProperty, value); }
            }

            public bool BiPolar
            {
                get { return (bool)GetValue(BiPolarProperty); }
                set { SetValue(BiPolarProperty, value); }
            }

            public double RampPercentage
            {
                get { return (double)GetValue(RampPercentageProperty); }
                set { SetValue(RampPercentageProperty, value); }
            }

            public double AccelTimeSeconds
            {
                get { return (double)GetValue(AccelTimeSecondsProperty); }
                set { SetValue(AccelTimeSecondsProperty, value); }
            }

            public double DecelTimeSeconds
            {
                get { return (double)GetValue(DecelTimeSecondsProperty); }
                set { SetValue(DecelTimeSecondsProperty, value); }
            }
        #endregion //Properties

        public MotionProfileControl()
        {
            InitializeComponent();
            Loaded += MotionProfileControl_Loaded;
            SizeChanged += MotionProfileControl_SizeChanged;
            // The XAML bindings target this control's own dependency properties.
            DataContext = this;
        }

        /// <summary>
        /// Smallest cycle time that fits both ramps plus 0.4 s per direction. Example: 0.2 s accel
        /// and 0.2 s decel give 0.8 s, or 1.6 s when BiPolar.
        /// </summary>
        private double MinCycleTimeAllowed(double accelTimeSeconds, double decelTimeSeconds)
        {
            double timeRequiredToMeetRampTime = accelTimeSeconds + decelTimeSeconds;

            timeRequiredToMeetRampTime += 0.4;

            // There needs to be both a forward section and a reverse section in order for the ramp time to necessarily apply
            if (BiPolar)
            {
                timeRequiredToMeetRampTime *= 2;
            }

            return timeRequiredToMeetRampTime;
        }

        /// <summary>
        /// Runs when the cycle time may be below the minimum. First it tries shrinking accel and
        /// decel together in 0.01 s steps. If that cannot make it fit, the cycle time is raised
        /// instead.
        /// </summary>
        private void ApplyMinimumsForCycleTimeChange()
        {
            bool minimumsAltered = false;
            double accelTimeSeconds = AccelTimeSeconds;
            double decelTimeSeconds = DecelTimeSeconds;
            double minCycleTimeAllowed = MinCycleTimeAllowed(accelTimeSeconds, decelTimeSeconds);
            if(CycleTimeSeconds < minCycleTimeAllowed)
            {
                //go over and over until we are either no smaller than minimum allowed or until we can't
                //make it any smaller
                while (CycleTimeSeconds < minCycleTimeAllowed)
                {
                    minimumsAltered = false;

                    if (accelTimeSeconds - DELTA_ACCEL_TIME_SECONDS >= MIN_ACCEL_TIME_SECONDS)
                    {
                        accelTimeSeconds -= DELTA_ACCEL_TIME_SECONDS;
                        minimumsAltered = true;
                    }

                    // Decel shrinks by the same amount, and keeps shrinking on its own once accel
                    // has reached its floor.
                    if (decelTimeSeconds - DELTA_ACCEL_TIME_SECONDS >= MIN_DECEL_TIME_SECONDS)
                    {
                        decelTimeSeconds -= DELTA_ACCEL_TIME_SECONDS;
                        minimumsAltered = true;
                    }

                    // Both have reached their floors. Leaving the loop with minimumsAltered false
                    // selects the branch below, which computes the minimum from the current
                    // property values, not from the shrunk locals.
                    if(!minimumsAltered)
                    {
                        break;
                    }
                    minCycleTimeAllowed = MinCycleTimeAllowed(accelTimeSeconds, decelTimeSeconds);
                }

                if(minimumsAltered)
                {
                    // Stops the accel/decel change path from pushing the cycle time back up while
                    // these are written. Each write still triggers a redraw.
                    _blockMinCycleTimeEnforcement = true;
                    AccelTimeSeconds = accelTimeSeconds;
                    DecelTimeSeconds = decelTimeSeconds;
                    _blockMinCycleTimeEnforcement = false;
                }
                else
                {
                    // Setting this re-enters the callback, which finds the value equal to the
                    // minimum and changes nothing more.
                    CycleTimeSeconds = MinCycleTimeAllowed(AccelTimeSeconds, DecelTimeSeconds);
                }
            }
        }

        /// <summary>
        /// Runs after an accel or decel change. If the ramps need more than MAX_CYCLE_TIME, the
        /// cycle is capped at 20 s and the ramps are shrunk to fit. Otherwise the cycle time is
        /// raised just enough.
        /// </summary>
        private void ApplyMinimumsForAccelDecelTimeChange()
        {
            if(!_blockMinCycleTimeEnforcement)
            {
                double minCycleTimeAllowed = MinCycleTimeAllowed(AccelTimeSeconds, DecelTimeSeconds);
                if(minCycleTimeAllowed > MAX_CYCLE_TIME)
                {
                    // The explicit call below covers the case where the cycle time was already 20
                    // s; setting an unchanged value fires no callback.
                    _blockMinCycleTimeEnforcement = true;
                    CycleTimeSeconds = MAX_CYCLE_TIME;
                    ApplyMinimumsForCycleTimeChange();
                    _blockMinCycleTimeEnforcement = false;
                }
                else if(CycleTimeSeconds < minCycleTimeAllowed)
                {
                    CycleTimeSeconds = minCycleTimeAllowed;
                }
            }
        }

        /// <summary>
        /// Resizes that arrive before Loaded has created the shapes are ignored.
        /// </summary>
        private void MotionProfileControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(_lineXAxis != null)
            {
                DrawProfile();
            }
        }

        /// <summary>
        /// Creates the actual shape objects for plotting
        /// </summary>
        private void CreateDrawingObjects()
        {
            _lineXAxis = new CTArrowLine();
            _lineYAxis = new CTArrowLine();
            _lineProfileSpeedPositive = new Line();
            _lineProfileSpeedNegative = new Line();
            _textProfileSpeedPositive = new TextBlock();
        }

        /// <summary>
        /// Add the created drawing objects to the canvas.
        /// </summary>
        private void AddDrawingObjectsToCanvas()
        {
            canvasDrawing.Children.Add(_lineXAxis);
            canvasDrawing.Children.Add(_lineYAxis);
            canvasDrawing.Children.Add(_lineProfileSpeedPositive);
            canvasDrawing.Children.Add(_lineProfileSpeedNegative);
            canvasDrawing.Children.Add(_textProfileSpeedPositive);
        }

        /// <summary>
        /// Sets the visibility of the line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        private void SetLineVisibility(Line line, bool visible)
        {
            line.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the visibility of the line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        private void SetLineVisibility(CTArrowLine line, bool visible)
        {
            line.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the points of the line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        private void SetLineLocation(Line line, double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
        }

        /// <summary>
        /// Sets the points of the line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        private void SetLineLocation(CTArrowLine line, double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
        }

        /// <summary>
        /// Sets the profile speed line attributes.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        private void SetProfileSpeedLineAttributes(Line line, double x1, double y1, double x2, double y2)
        {
            if(ProfileSpeedLineThickness > 0.0)
            {
                SetLineLocation(line, x1, y1, x2, y2);
                line.Stroke = new SolidColorBrush(ProfileSpeedLineColor);
                line.StrokeThickness = ProfileSpeedLineThickness;
                // Dash lengths are multiples of the stroke thickness, so the dotted look is kept
                // at any thickness.
                line.StrokeDashArray = new DoubleCollection() { 0.25, 1 };
                SetLineVisibility(line, true);
            }
            else
            {
                SetLineVisibility(line, false);
            }
        }

        /// <summary>
        /// Sets the axis line attributes.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        private void SetAxisLineAttributes(CTArrowLine line, double x1, double y1, double x2, double y2)
        {
            if (AxisLineThickness > 0.0)
            {
                SetLineLocation(line, x1, y1, x2, y2);
                line.Stroke = new SolidColorBrush(AxisLineColor);

                // The arrowhead is 1/80 of the control width, clamped to 3..10 px. Example: 400 px
                // gives 5 px, and 1000 px gives 12.5, clamped to 10.
                double arrowMagnitude = this.ActualWidth / 80.0;
                if(arrowMagnitude<3.0)
                {
                    arrowMagnitude = 3.0;
                }
                else if(arrowMagnitude>10.0)
                {
                    arrowMagnitude = 10.0;
                }

                line.ArrowLength = arrowMagnitude;
                line.IsArrowClosed = true;
                line.StrokeThickness = AxisLineThickness;
                SetLineVisibility(line, true);
            }
            else
            {
                SetLineVisibility(line, false);
            }
        }

        /// <summary>
        /// Positions the edit shapes.
        /// </summary>
        private void PositionEditors()
        {
            // Canvas.Bottom of MidY minus half the box height centres the box on the zero-speed
            // axis. Its right edge sits a tenth of the usable width inside the plot's right end.
            borderCycleTime.SetValue(Canvas.BottomProperty, MidYPixel - borderCycleTime.ActualHeight / 2.0);
            borderCycleTime.SetValue(Canvas.LeftProperty, RightPixel - borderCycleTime.ActualWidth - UsableWidth / 10.0);
            borderCycleTime.BorderBrush = new SolidColorBrush(AxisLineColor);
            borderCycleTime.BorderThickness = new Thickness(AxisLineThickness);

            checkBoxBiPolar.SetValue(Canvas.BottomProperty, BottomMarginWidthPixels + 2.0);
            checkBoxBiPolar.SetValue(Canvas.LeftProperty, LeftMarginWidthPixels + 5.0);
        }

        /// <summary>
        /// Draws the axes and the profile speed lines.
        /// </summary>
        private void DrawAxes()
        {
            // The x axis is the zero-speed line at mid height, and the y axis spans the full plot
            // height.
            SetAxisLineAttributes(_lineXAxis, LeftPixel, MidYPixel, RightPixel, MidYPixel);
            SetAxisLineAttributes(_lineYAxis, LeftPixel, BottomPixel, LeftPixel, TopPixel);
            // The dotted top and bottom lines mark full positive and negative speed, which an
            // unshortened ramp reaches.
            SetProfileSpeedLineAttributes(_lineProfileSpeedPositive, LeftPixel, TopPixel, RightPixel, TopPixel);

            _textProfileSpeedPositive.Text = "profile speed +ve";
            _textProfileSpeedPositive.SetValue(Canvas.LeftProperty, LeftPixel + 8.0);
            _textProfileSpeedPositive.SetValue(Canvas.TopProperty, TopPixel + 1.0);
            _textProfileSpeedPositive.Foreground = new SolidColorBrush(ProfileSpeedLineColor);

            SetProfileSpeedLineAttributes(_lineProfileSpeedNegative, LeftPixel, BottomPixel, RightPixel, BottomPixel);   
        }

        /// <summary>
        /// Splits a ramp of length t3 reaching v3 into three phases: jerk-up (0..t1), constant
        /// acceleration (t1..t2) and jerk-down (t2..t3). A percentage outside (0, 50] returns false
        /// with every output zeroed.
        /// </summary>
        private static bool CalculateSRampS1S2S3(double t3, double v3, double rampPercentage
            , out double t1, out double t2, out double v1, out double v2, out double a, out double j)
        {
            if (rampPercentage <= 50 && rampPercentage > 0)
            {
                // Example: t3 = 1 at 25% gives t1 = 0.25 and t2 = 0.75.
                t1 = t3 * rampPercentage / 100;
                t2 = t3 - t1;
                // Because t3 - t2 equals t1, the divisor is t1 * (t3 - t1), here 0.1875. That
                // gives j = 5.33 * v3, v1 = 0.167 * v3, a = 1.33 * v3 and v2 = 0.833 * v3, and the
                // jerk-down phase ends exactly at v3.
                j = v3 / (t1 * t3 - (t1 * t1) / 2.0 - (t3 - t2) * (t3 - t2) / 2.0);
                v1 = j * (t1 * t1) / 2.0;
                a = j * (t1);

                // Since t1 is at most half of t3, t2 is zero only when t3 is zero. At 50% t2
                // equals t1, so v2 equals v1.
                if (t2 == 0)
                    v2 = v1;
                else
                    v2 = v1 + a * (t2 - t1);

                return true;
            }
            else
            {
                t1 = t2 = v1 = v2 = a = j = 0;
                return false;
            }
        }

        /// <summary>
        /// Adds line to the given point list.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        private void AddLineTo(List<Point> points, double x, double y)
        {
            points.Add(new Point(x, y));
        }

        /// <summary>
        /// Creates a new path.
        /// </summary>
        /// <param name="xStart">X start pixel value.</param>
        /// <param name="yStart">Y start pixel value.</param>
        /// <returns></returns>
        private Path CreatePath(double xStart, double yStart)
        {
            PathFigure pathFigure = new PathFigure()
            {
                StartPoint = new Point(xStart, yStart),
                Segments = new PathSegmentCollection()
            };

            return new Path()
            {
                Data = new PathGeometry()
                {
                    Figures = new PathFigureCollection() { pathFigure }
                },
                Stroke = new SolidColorBrush(ProfileLineColor),
                StrokeThickness = ProfileLineThickness
            };
        }

        /// <summary>
        /// Populates the given path with the given points.
        /// </summary>
        /// <param name="path">If null then this method creates a new one for you.  If not null then it will recycle
        /// the one you have passed.</param>
        /// <param name="points">The points.</param>
        private void PopulatePath(ref Path path, List<Point> points)
        {
            if (points != null && points.Count > 0)
            {
                if (path == null)
                {
                    path = CreatePath(points[0].X, points[0].Y);
                }
                PathFigure pathFigure = ((PathGeometry)path.Data).Figures[0];
                PolyLineSegment segment = new PolyLineSegment()
                {
                    Points = new PointCollection(points)
                };

                pathFigure.StartPoint = points[0];
                pathFigure.Segments.Clear();
                pathFigure.Segments.Add(segment);
            }
        }

        /// <summary>
        /// Calculates the actual accel time is seconds, the actual decel time in seconds, and the peak speed.
        /// </summary>
        /// <param name="timeAccelerating">The time accelerating.</param>
        /// <param name="timeDecelerating">The time decelerating.</param>
        /// <param name="maxSpeed">The maximum speed.</param>
        private void CalculateActualAccelDecelTimesAndPeakSpeed(out double timeAccelerating, out double timeDecelerating
            , out double maxSpeed)
        {
            // Compared in pixels: where the accel ramp ends, measured from the left, against where
            // the decel ramp starts, measured back from the end of forward motion.
            if (ForwardMotionEndAccelXUnLimited > ForwardMotionStartDecelXUnLimited)
            {
                //Accel ramp and decel ramp overlap so average the accel and decel times
                double accelDecelRatio = AccelTimeSeconds / DecelTimeSeconds;
                // Splits the forward time in the accel:decel ratio. Example: 1 s forward with 0.8
                // s accel and 0.4 s decel gives a ratio of 2, so 0.333 s decel and 0.667 s accel.
                timeDecelerating = ForwardMotionTimeSecs / (1 + accelDecelRatio);
                timeAccelerating = ForwardMotionTimeSecs - timeDecelerating;
            }
            else
            {
                // times requested are fine
                timeDecelerating = DecelTimeSeconds;
                timeAccelerating = AccelTimeSeconds;
            }

            // acceleration off the x axis occurs at t=0 and v=0
            maxSpeed = (timeAccelerating / AccelTimeSeconds) * (MidYPixel - TopPixel);
        }

        /// <summary>
        /// Calculates a list of points that will describe the motion s-ramp profile at the start or the end depending
        /// on where you are in the profile.  This method does not know what it's calculating.  You need to finish
        /// the list of points to get a real profile.
        /// </summary>
        /// <param name="t3">Time in seconds for the whole s-ramp profile.</param>
        /// <param name="v3">The max up speed that you want to reach.</param>
        /// <param name="rampPercentage">A value between 0 and 50 inclusive that is the percentage the whole profile
        /// that is spent ramping.</param>
        /// <returns></returns>
        private List<Point> CalculatePointsInRamp(double t3, double v3, double rampPercentage)
        {
            List<Point> points = new List<Point>();
            // Reads the property, not the rampPercentage argument. A value of 0 becomes 0.1% so
            // CalculateSRampS1S2S3 accepts it, giving an almost straight ramp.
            double rampPercentageUse = (RampPercentage <= 0.0) ? 0.1 : RampPercentage;

            double t1, t2, v1, v2, a, j;
            bool success = CalculateSRampS1S2S3(t3, v3, rampPercentageUse, out t1, out t2, out v1, out v2, out a, out j);

            // About 200 samples per ramp, whatever its length. x is in seconds until converted,
            // and y uses the same units as v3.
            double stepSizeX = t3 / 200.0;

            if (success)
            {
                double x = 0;
                double y = 0;
                double v = 0;

                //a line will connect (0,0) to (t1,v1).  v1 is the max up speed and because this line is
                //relative to the top left corner it is drawn at the actual y value v1
                AddLineTo(points, y, v);
                // Jerk-up phase. The exact t1 point is added afterwards so the phase boundary is
                // always hit.
                while (x + stepSizeX < t1)
                {
                    x += stepSizeX;
                    AddLineTo(points, SecondsToPixels(x), j * (x * x) / 2.0);
                }

                if (x < t1)
                {
                    AddLineTo(points, SecondsToPixels(t1), v1);
                }


                if (t2 != 0)
                {
                    x = t1;
                    while (x + stepSizeX < t2)
                    {
                        x += stepSizeX;
                        AddLineTo(points, SecondsToPixels(x), v1 + a * (x - t1));
                    }

                    if (x < t2)
                    {
                        AddLineTo(points, SecondsToPixels(t2), v2);
                    }
                }

                // Jerk-down phase, starting at t2 (or t1 if t2 is zero) and reaching v3 at t3.
                x = (t2 == 0) ? t1 : t2;
                while (x + stepSizeX < t3)
                {
                    x += stepSizeX;
                    AddLineTo(points, SecondsToPixels(x), v2 + a * (x - t2) - j * ((x - t2) * (x - t2) / 2.0)
                        );
                }

                if (x < t3)
                {
                    AddLineTo(points, SecondsToPixels(t3), v3);
                }

                return points;
            }

            // Reached only when CalculateSRampS1S2S3 rejects the percentage. Callers treat null as
            // nothing to draw.
            return null;
        }

        /// <summary>
        /// Flips the set of points vertically about the given point.  So if the lowest y value is zero and "about"
        /// is half of the biggest y value this method will look like the given list was drawn twice back to back.
        /// </summary>
        /// <param name="points">points.</param>
        /// <param name="about">The value in y pixel coordinates that you would like the list mirrored about vertically.</param>
        private void FlipVertically(List<Point> points, double about)
        {
            // y becomes 2 * about - y. Example with about = 100: y 0 maps to 200, and y 30 maps to
            // 170. Lists with fewer than two points are left as they are.
            if (points != null && points.Count > 1)
            {
                for (int ii = 0; ii < points.Count; ii++)
                {
                    points[ii] = new Point(points[ii].X, about + (about - points[ii].Y));
                }
            }
        }

        /// <summary>
        /// Offsets the specified points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="xAmount">The x amount.</param>
        /// <param name="yAmount">The y amount.</param>
        private void Offset(List<Point> points, double xAmount, double yAmount)
        {
            if (points != null && points.Count > 0)
            {
                for (int ii = 0; ii < points.Count; ii++)
                {
                    Point point = points[ii];
                    points[ii] = new Point(point.X + xAmount, point.Y + yAmount);
                }
            }
        }

        /// <summary>
        /// Calculates the horizontal distance between the first and the last point of the list.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns></returns>
        private static double WidthOfList(List<Point> points)
        {
            double width = 0;
            if (points != null && points.Count > 1)
            {
                width = Math.Abs(points[0].X - points[points.Count - 1].X);
            }
            return width;
        }

        /// <summary>
        /// Calculates the distance in y versus the end of the first list and the beginning of the 
        /// second list.
        /// </summary>
        /// <param name="fromPointEnd">From point end.</param>
        /// <param name="toPointStart">To point start.</param>
        /// <returns></returns>
        private double DistanceYEndToStart(List<Point> fromPointEnd, List<Point> toPointStart)
        {
            double delta = 0;
            if (fromPointEnd != null && fromPointEnd.Count > 0 && toPointStart != null && toPointStart.Count > 0)
            {
                // This is the y shift that makes the second list start where the first ends. It is
                // zero when either list is null or empty.
                delta = fromPointEnd[fromPointEnd.Count - 1].Y - toPointStart[0].Y;
            }
            return delta;
        }

        /// <summary>
        /// Points are relative to (LeftPixel, TopPixel). They rise from the axis to the peak, then
        /// return to the axis at ForwardMotionEndPixel. The straight segment joining the two ramps
        /// is the constant-speed stretch. Returns null if either ramp is null.
        /// </summary>
        private List<Point> ForwardMotionPath()
        {
            double timeAccelerating, timeDecelerating, maxSpeed;
            CalculateActualAccelDecelTimesAndPeakSpeed(out timeAccelerating, out timeDecelerating, out maxSpeed);

            List<Point> pointsAccelPart = CalculatePointsInRamp(timeAccelerating, maxSpeed, RampPercentage);
            List<Point> pointsDecelPart = CalculatePointsInRamp(timeDecelerating, maxSpeed, RampPercentage);

            //Flip the accel part vertically so it increases from upper left to lower right
            //Then move it to the bottom left corner of the graph (but leave it on the upper left also)
            if (pointsAccelPart != null && pointsDecelPart != null)
            {
                // Ramps come out with y growing from 0 to maxSpeed. Flipping about h = MidY - Top
                // and shifting by -h maps 0 onto the axis at h and maxSpeed to h - maxSpeed, above
                // it.
                FlipVertically(pointsAccelPart, MidYPixel - TopPixel);
                Offset(pointsAccelPart, 0.0, -(MidYPixel - TopPixel));
                // The decel ramp stays unflipped so it falls from the peak back to the axis. It is
                // shifted to end at the forward end and to start at the accel ramp's final height.
                Offset(pointsDecelPart, ForwardMotionEndPixel - LeftMarginWidthPixels - WidthOfList(pointsDecelPart)
                    , DistanceYEndToStart(pointsAccelPart, pointsDecelPart));
                pointsAccelPart.AddRange(pointsDecelPart);
            }

            return pointsAccelPart;
    }

        /// <summary>
        /// Mirror of the forward motion below the axis, shifted right by half the usable width, so
        /// it starts on the axis where the forward half ends.
        /// </summary>
        private List<Point> BackwardMotionPath(List<Point> forwardPoints)
        {
            //make a deep copy
            List<Point> reversePoints = new List<Point>();
            foreach (Point point in forwardPoints)
            {
                reversePoints.Add(new Point(point.X, point.Y));
            }

            FlipVertically(reversePoints, MidYPixel - TopPixel);
            Offset(reversePoints, UsableWidth / 2.0, 0.0);

            return reversePoints;
        }

        /// <summary>
        /// Draws the axes and the motion profile.
        /// </summary>
        private void DrawProfile()
        {
            if (_lineXAxis != null)
            {
                DrawAxes();
                List<Point> points = ForwardMotionPath();
                if (points != null)
                {
                    // BackwardMotionPath finishes building its own list before AddRange appends
                    // it, so the forward list is not enumerated while it grows.
                    if (BiPolar)
                    {
                        //add reverse points
                        points.AddRange(BackwardMotionPath(points));
                    }
                    PopulatePath(ref _profilePath, points);
                    // Added only once. Later redraws just replace its segments.
                    if(!canvasDrawing.Children.Contains(_profilePath))
                    {
                        canvasDrawing.Children.Add(_profilePath);
                    }
                    // Path points are relative to the plot's top-left corner.
                    _profilePath.SetValue(Canvas.LeftProperty, LeftPixel);
                    _profilePath.SetValue(Canvas.TopProperty, TopPixel);
                }

                PositionEditors();
            }
        }

        /// <summary>
        /// Creates the drawing objects, draws the profile and adds the objects to the canvas.
        /// </summary>
        private void MotionProfileControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This order sets the z-order. DrawProfile adds the profile path first, so the axes,
            // speed lines and label added afterwards draw on top of it.
            if (_lineXAxis != null)
            {
                DrawProfile();
                return;
            }
            CreateDrawingObjects();
            DrawProfile();
            AddDrawingObjectsToCanvas();
        }

        private double ForwardMotionStartPixel
        {
            get { return LeftPixel; }
        }

        private double ForwardMotionEndPixel
        {
            get
            {
                // In BiPolar mode forward motion takes the left half of the plot and half the
                // cycle time.
                return (BiPolar) ? MidXPixel : RightPixel;
            }
        }

        private double ForwardMotionTimeSecs
        {
            get
            {
                return (BiPolar) ? CycleTimeSeconds / 2.0 : CycleTimeSeconds;
            }
        }

        private double ForwardMotionEndAccelXUnLimited
        {
            get { return LeftPixel + SecondsToPixels(AccelTimeSeconds); }
        }

        private double ForwardMotionStartDecelXUnLimited
        {
            get { return ForwardMotionEndPixel - SecondsToPixels(DecelTimeSeconds); }
        }

        /// <summary>
        /// The zero-speed line. It uses the control's height, while the other edges use the canvas
        /// size.
        /// </summary>
        private double MidYPixel
        {
            get { return this.ActualHeight / 2.0; }
        }
        
        private double MidXPixel
        {
            get { return LeftMarginWidthPixels + (ActualWidth - LeftMarginWidthPixels - RightMarginWidthPixels) / 2.0; }
        }

        private double LeftMarginWidthPixels
        {
            get { return canvasDrawing.ActualWidth * _leftMarginProportion; }
        }

        private double RightMarginWidthPixels
        {
            get { return canvasDrawing.ActualWidth * _rightMarginProportion; }
        }
        private double TopMarginWidthPixels
        {
            get { return canvasDrawing.ActualHeight * _topMarginProportion; }
        }
        private double BottomMarginWidthPixels
        {
            get { return canvasDrawing.ActualHeight * _bottomMarginProportion; }
        }

        private double TopPixel
        {
            get { return TopMarginWidthPixels; }
        }
        private double BottomPixel
        {
            get { return canvasDrawing.ActualHeight - BottomMarginWidthPixels; }
        }
        private double RightPixel
        {
            get { return canvasDrawing.ActualWidth - RightMarginWidthPixels; }
        }
        private double LeftPixel
        {
            get { return LeftMarginWidthPixels; }
        }

        private double UsableWidth
        {
            get { return RightPixel - LeftPixel; }
        }

        /// <summary>
        /// Converts seconds to pixels.
        /// </summary>
        /// <param name="timeSecs">The time in seconds.</param>
        /// <returns></returns>
        private double SecondsToPixels(double timeSecs)
        {
            // 10 is just a silly error guess to make the bug obvious
            double retVal = 10.0;
            // The whole cycle spans the usable width. Example: 400 px usable with a 5 s cycle maps
            // 0.2 s to 16 px.
            if(CycleTimeSeconds > 0.0)
            {
                double ratio = timeSecs / CycleTimeSeconds;
                retVal = UsableWidth * ratio;
            }

            return retVal;
        }
    }
}
