/*
 * Draws a speed-versus-time profile on a canvas: an S-curve acceleration ramp, a flat plateau and
 * an S-curve deceleration ramp, with axes, dashed guide lines, double-arrowed time spans and text
 * labels. Every registered dependency property change, the Loaded event and later size changes all
 * lead to DrawProfile, which rewrites the labels, positions the axes and rebuilds the profile
 * path. Loaded must run first: it creates the shape objects, and until _lineXAxis exists
 * DrawProfile does nothing. Time maps to pixels by scaling against a cycle of accel + plateau +
 * decel seconds across the usable canvas width.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenveZa.Setup.Controls
{
    public partial class ReferenceProfileControl : UserControl
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged. The caller's member name is filled in when no name is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores value and raises PropertyChanged only when it differs under the type's default
        /// equality comparer. It returns false and raises nothing when the values are equal.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Every property registered here shares OnChangedCallBack, so any change redraws the whole
        /// profile. Values rejected by a validate callback make SetValue throw instead of being
        /// stored. MaxSpeed must be strictly positive.
        /// </summary>
        public static readonly DependencyProperty MaxSpeedProperty =
            DependencyProperty.Register(
                                 "MaxSpeed",
                                 typeof(double),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata(50.0, new PropertyChangedCallback(OnChangedCallBack)),
                new ValidateValueCallback(OnValidateNonZeroDouble));

        public static readonly DependencyProperty SpeedUnitsProperty =
            DependencyProperty.Register(
                                 "SpeedUnits",
                                 typeof(string),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata("Hz", new PropertyChangedCallback(OnChangedCallBack)));

        public static readonly DependencyProperty YAxisLabelProperty =
            DependencyProperty.Register(
                                 "YAxisLabel",
                                 typeof(string),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata("Frequency", new PropertyChangedCallback(OnChangedCallBack)));

        /// <summary>
        /// Accel and decel times may be zero but not negative. They set the widths of the two
        /// ramps.
        /// </summary>
        public static readonly DependencyProperty AccelTimeSecondsProperty =
            DependencyProperty.Register(
                                 "AccelTimeSeconds",
                                 typeof(double),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata(.2, new PropertyChangedCallback(OnChangedCallBack)),
                new ValidateValueCallback(OnValidateAccelRate));

        public static readonly DependencyProperty DecelTimeSecondsProperty =
            DependencyProperty.Register(
                                 "DecelTimeSeconds",
                                 typeof(double),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata(.2, new PropertyChangedCallback(OnChangedCallBack)),
                new ValidateValueCallback(OnValidateAccelRate));

        public static readonly DependencyProperty AxisLineColorProperty =
            DependencyProperty.Register(
                                 "AxisLineColor",
                                 typeof(Color),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata(Colors.SlateGray, new PropertyChangedCallback(OnChangedCallBack)));

        public static readonly DependencyProperty ProfileLineColorProperty =
            DependencyProperty.Register(
                                 "ProfileLineColor",
                                 typeof(Color),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata(Colors.Navy, new PropertyChangedCallback(OnChangedCallBack)));

        public static readonly DependencyProperty ProfileSpeedLineColorProperty =
            DependencyProperty.Register(
                                 "ProfileSpeedLineColor",
                                 typeof(Color),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata(Colors.LightSlateGray, new PropertyChangedCallback(OnChangedCallBack)));

        /// <summary>
        /// Thicknesses of zero are allowed. The Set*Attributes helpers treat zero as a signal to
        /// collapse the matching lines.
        /// </summary>
        public static readonly DependencyProperty AxisLineThicknessProperty =
            DependencyProperty.Register(
                                 "AxisLineThickness",
                                 typeof(double),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata((double)2, new PropertyChangedCallback(OnChangedCallBack)),
                new ValidateValueCallback(OnValidateGreaterThanOrEqualZeroDouble));

        public static readonly DependencyProperty ProfileLineThicknessProperty =
            DependencyProperty.Register(
                                 "ProfileLineThickness",
                                 typeof(double),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata((double)3, new PropertyChangedCallback(OnChangedCallBack)),
                new ValidateValueCallback(OnValidateGreaterThanOrEqualZeroDouble));

        public static readonly DependencyProperty ProfileSpeedLineThicknessProperty =
            DependencyProperty.Register(
                                 "ProfileSpeedLineThickness",
                                 typeof(double),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata((double)1, new PropertyChangedCallback(OnChangedCallBack)),
                new ValidateValueCallback(OnValidateGreaterThanOrEqualZeroDouble));

        /// <summary>
        /// Share of each ramp's time spent changing acceleration (jerk phase), limited to 0..50 by
        /// OnValidateRampPercentage. At 50 the ramp has no constant-acceleration stretch.
        /// </summary>
        public static readonly DependencyProperty RampPercentageProperty =
            DependencyProperty.Register(
                                 "RampPercentage",
                                 typeof(double),
                                 typeof(ReferenceProfileControl),
                                 new PropertyMetadata(50.0, new PropertyChangedCallback(OnChangedCallBack)),
                new ValidateValueCallback(OnValidateRampPercentage));

        /// <summary>
        /// Accepts 0 through 50 inclusive. CalculatePointsInRamp swaps 0 for 0.1 because
        /// CalculateSRampS1S2S3 rejects zero.
        /// </summary>
        private static bool OnValidateRampPercentage(object value)
        {
            double val = (double)value;
            return ((val >= 0.0) && (val <= 50));
        }

        private static bool OnValidateAccelRate(object value)
        {
            return ((double)value >= 0);
        }

        private static bool OnValidateNonZeroDouble(object value)
        {
            return ((double)value > 0.0);
        }

        private static bool OnValidateGreaterThanOrEqualZeroDouble(object value)
        {
            return (double)value >= 0.0;
        }

        /// <summary>
        /// Fractions of the canvas size kept free on the right and top. For example, 1% of a 600 px
        /// canvas leaves 6 px.
        /// </summary>
        private double _rightMarginProportion = .01;
        private double _topMarginProportion = .01;

        /// <summary>
        /// Shapes created once in CreateDrawingObjects and repositioned on each redraw. The
        /// non-arrow lines are the dashed max-speed line and the two vertical guides at the ramp
        /// ends.
        /// </summary>
        private CTArrowLine _lineXAxis;
        private CTArrowLine _lineYAxis;
        private Line _lineProfileSpeedPositive;
        private CTArrowLine _lineAccelTime;
        private CTArrowLine _lineDecelTime;
        private Line _lineProfileEndAccel;
        private Line _lineProfileStartDecel;

        /// <summary>
        /// Created lazily by PopulatePath on the first successful draw. Later draws reuse it.
        /// </summary>
        private Path _profilePath;

        public string YAxisLabel
        {
            get { return (string)GetValue(YAxisLabelProperty); }
            set { SetValue(YAxisLabelProperty, value); }
        }

        public string SpeedUnits
        {
            get { return (string)GetValue(SpeedUnitsProperty); }
            set { SetValue(SpeedUnitsProperty, value); }
        }

        public double MaxSpeed
        {
            get { return (double)GetValue(MaxSpeedProperty); }
            set { SetValue(MaxSpeedProperty, value); }
        }

        public System.Windows.Media.Color ProfileLineColor
        {
            get { return (System.Windows.Media.Color)GetValue(ProfileLineColorProperty); }
            set { SetValue(ProfileLineColorProperty, value); }
        }

        public double ProfileLineThickness
        {
            get { return (double)GetValue(ProfileLineThicknessProperty); }
            set { SetValue(ProfileLineThicknessProperty, value); }
        }

        public System.Windows.Media.Color ProfileSpeedLineColor
        {
            get { return (System.Windows.Media.Color)GetValue(ProfileSpeedLineColorProperty); }
            set { SetValue(ProfileSpeedLineColorProperty, value); }
        }

        public double ProfileSpeedLineThickness
        {
            get { return (double)GetValue(ProfileSpeedLineThicknessProperty); }
            set { SetValue(ProfileSpeedLineThicknessProperty, value); }
        }

        public System.Windows.Media.Color AxisLineColor
        {
            get { return (System.Windows.Media.Color)GetValue(AxisLineColorProperty); }
            set { SetValue(AxisLineColorProperty, value); }
        }

        public double AxisLineThickness
        {
            get { return (double)GetValue(AxisLineThicknessProperty); }
            set { SetValue(AxisLineThicknessProperty, value); }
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


        /// <summary>
        /// Right end of the drawn motion. The decel ramp is aligned so it ends here.
        /// </summary>
        private double ForwardMotionEndPixel
        {
            get { return RightPixel; }
        }

        /// <summary>
        /// Uses the control's height, not the canvas height. It is used to centre the Y-axis label
        /// vertically.
        /// </summary>
        private double MidYPixel
        {
            get { return ActualHeight / 2.0; }
        }

        /// <summary>
        /// Total time spread across UsableWidth. For example, accel 0.2 s and decel 0.4 s give a
        /// plateau of 0.3 s and a cycle of 0.9 s.
        /// </summary>
        public double CycleTimeSeconds
        {
            get
            {
                return AccelTimeSeconds + PlateauTimeSeconds + DecelTimeSeconds;
            }
        }

        /// <summary>
        /// The plateau is not an input. It is always half the sum of the two ramp times, so it
        /// keeps its share of the width as the ramps change.
        /// </summary>
        private double PlateauTimeSeconds
        {
            get
            {
                return (AccelTimeSeconds + DecelTimeSeconds) / 2.0;
            }
        }

        /// <summary>
        /// Taken from the Y-axis label's measured height plus 5 px, so the label placed at x = 2
        /// fits left of the Y axis. DesiredSize reflects the last measure pass, so new label text
        /// affects the margin only after layout has run again.
        /// </summary>
        private double LeftMarginWidthPixels
        {
            get { return textYAxisLabel.DesiredSize.Height + 5; }
        }

        private double RightMarginWidthPixels
        {
            get { return canvasDrawing.ActualWidth * _rightMarginProportion; }
        }

        private double TopMarginWidthPixels
        {
            get { return canvasDrawing.ActualHeight * _topMarginProportion; }
        }

        /// <summary>
        /// Leaves room under the X axis for the time labels, which are placed at BottomPixel + 1.
        /// </summary>
        private double BottomMarginWidthPixels
        {
            get { return textAccelTime.DesiredSize.Height + 5; }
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

        #region utility functions

        /// <summary>
        /// Converts seconds to a horizontal pixel length proportional to the cycle. For example,
        /// 0.2 s of a 0.6 s cycle over 600 px gives 200 px. When the cycle time is zero, it returns
        /// a fixed 10 px rather than dividing by zero.
        /// </summary>
        private double SecondsToPixels(double timeSecs)
        {
            double answer = 10;

            if (CycleTimeSeconds > 0)
            {
                double ratio = timeSecs / CycleTimeSeconds;
                answer = UsableWidth * ratio;
            }

            return answer;
        }

        #endregion //utility functions

        /// <summary>
        /// Setting DataContext to the control itself lets the XAML bind directly to these
        /// dependency properties.
        /// </summary>
        public ReferenceProfileControl()
        {
            InitializeComponent();
            Loaded += ReferenceProfileControl_Loaded;
            SizeChanged += ReferenceProfileControl_SizeChanged;
            DataContext = this;
        }

        /// <summary>
        /// Redraws to fit the new size, but only once Loaded has created the drawing objects.
        /// </summary>
        void ReferenceProfileControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (_lineXAxis != null)
            {
                DrawProfile();
            }
        }

        /// <summary>
        /// Builds the shapes only on the first call. The null check on _lineXAxis stands for all
        /// seven shapes.
        /// </summary>
        private void CreateDrawingObjects()
        {
            if (_lineXAxis == null)
            {
                _lineXAxis = new CTArrowLine();
                _lineYAxis = new CTArrowLine();
                _lineProfileSpeedPositive = new Line();
                _lineAccelTime = new CTArrowLine();
                _lineDecelTime = new CTArrowLine();
                _lineProfileEndAccel = new Line();
                _lineProfileStartDecel = new Line();
            }
        }

        /// <summary>
        /// Runs its body only once, guarded by whether the X axis is already a child. The two text
        /// blocks are removed and re-added after the lines. With equal ZIndex, later Canvas
        /// children render on top, so the labels stay above the lines.
        /// </summary>
        private void AddDrawingObjectsToCanvas()
        {
            if (!canvasDrawing.Children.Contains(_lineXAxis))
            {
                canvasDrawing.Children.Add(_lineXAxis);
                canvasDrawing.Children.Add(_lineYAxis);
                canvasDrawing.Children.Add(_lineProfileSpeedPositive);
                canvasDrawing.Children.Add(_lineAccelTime);
                canvasDrawing.Children.Add(_lineDecelTime);
                canvasDrawing.Children.Add(_lineProfileEndAccel);
                canvasDrawing.Children.Add(_lineProfileStartDecel);
                canvasDrawing.Children.Remove(textDecelTime);
                canvasDrawing.Children.Remove(textAccelTime);
                canvasDrawing.Children.Add(textAccelTime);
                canvasDrawing.Children.Add(textDecelTime);
            }
        }

        #region drawing helpers

        private void SetLineVisibility(Line line, bool visible)
        {
            line.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetLineVisibility(CTArrowLine line, bool visible)
        {
            line.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetLineLocation(Line line, double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
        }

        private void SetLineLocation(CTArrowLine line, double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.X2 = x2;
            line.Y1 = y1;
            line.Y2 = y2;
        }

        /// <summary>
        /// Styles a dashed guide line in the profile-speed colour and thickness. The dash array is
        /// in multiples of the stroke thickness. A zero thickness hides the line instead of drawing
        /// it.
        /// </summary>
        private void SetProfileSpeedLineAttributes(Line line, double x1, double y1, double x2, double y2)
        {
            if (ProfileSpeedLineThickness > 0)
            {
                SetLineLocation(line, x1, y1, x2, y2);

                line.Stroke = new SolidColorBrush(ProfileSpeedLineColor);
                line.StrokeThickness = ProfileSpeedLineThickness;
                line.StrokeDashArray = new DoubleCollection(new double[] { .25, 1 });
                SetLineVisibility(line, true);
            }
            else
            {
                SetLineVisibility(line, false);
            }
        }

        /// <summary>
        /// Styles a dashed time-span line with arrowheads at both ends. The arrow length is one
        /// twentieth of the span, clamped to 3..10 px. For example, a 120 px span gives 6 px, and a
        /// 40 px span is raised to 3 px. Visibility follows ProfileSpeedLineThickness, not a
        /// separate setting.
        /// </summary>
        private void SetTimeLineAttributes(CTArrowLine line, double x1, double y1, double x2, double y2)
        {
            if (ProfileSpeedLineThickness > 0)
            {
                SetLineLocation(line, x1, y1, x2, y2);

                line.Stroke = new SolidColorBrush(ProfileSpeedLineColor);
                line.StrokeThickness = ProfileSpeedLineThickness;
                line.StrokeDashArray = new DoubleCollection(new double[] { .25, 1 });
                double arrowLength = (x2 - x1) / 20;
                if (arrowLength < 3)
                {
                    arrowLength = 3;
                }
                else if (arrowLength > 10)
                {
                    arrowLength = 10;
                }
                line.ArrowLength = arrowLength;
                line.IsArrowClosed = true;
                line.ArrowEnds = CTArrowEnds.Both;
                SetLineVisibility(line, true);
            }
            else
            {
                SetLineVisibility(line, false);
            }
        }

        /// <summary>
        /// Positions and colours an axis line, optionally with a single arrowhead at the end. The
        /// arrow length is one eightieth of the control width, clamped to 3..10 px; a width of 400
        /// px gives 5 px. The line is hidden when AxisLineThickness is zero.
        /// </summary>
        private void SetAxisLineAttributes(CTArrowLine line, double x1, double y1, double x2, double y2, bool showArrowHead)
        {
            if (AxisLineThickness > 0)
            {
                SetLineLocation(line, x1, y1, x2, y2);
                line.Stroke = new SolidColorBrush(AxisLineColor);
                if (showArrowHead)
                {
                    double arrowLength = ActualWidth / 80;
                    if (arrowLength < 3)
                    {
                        arrowLength = 3;
                    }
                    else if (arrowLength > 10)
                    {
                        arrowLength = 10;
                    }
                    line.ArrowLength = arrowLength;
                    line.IsArrowClosed = true;
                    line.ArrowEnds = CTArrowEnds.End;
                }
                else
                {
                    line.ArrowEnds = CTArrowEnds.None;
                }
                line.StrokeThickness = AxisLineThickness;
                SetLineVisibility(line, true);
            }
            else
            {
                SetLineVisibility(line, false);
            }
        }

        /// <summary>
        /// Draws both axes from the bottom-left corner without arrowheads. It sets the label
        /// brushes: the max-speed text takes the speed-line colour, and the time texts take the
        /// axis colour.
        /// </summary>
        private void DrawAxes()
        {
            SetAxisLineAttributes(_lineXAxis, LeftPixel, BottomPixel, RightPixel, BottomPixel, false);
            SetAxisLineAttributes(_lineYAxis, LeftPixel, BottomPixel, LeftPixel, TopPixel, false);
            textMaxSpeed.SetValue(Canvas.LeftProperty, LeftPixel + 8);
            textMaxSpeed.SetValue(Canvas.TopProperty, TopPixel + 1);
            textMaxSpeed.Foreground = new SolidColorBrush(ProfileSpeedLineColor);
            textAccelTime.Foreground = new SolidColorBrush(AxisLineColor);
            textDecelTime.Foreground = new SolidColorBrush(AxisLineColor);
        }

        #endregion //drawing helpers

        #region calculations

        /// <summary>
        /// Solves an S-curve ramp that reaches speed v3 at time t3. Jerk j runs for t1 = t3 ×
        /// rampPercentage / 100. Acceleration a is then constant until t2 = t3 − t1. Negative jerk
        /// runs until t3, and j is chosen so the final speed equals v3. For example, t3 = 0.2 and
        /// 50% give t1 = t2 = 0.1, j = 100·v3, v1 = v2 = 0.5·v3 and a = 10·v3. Percentages outside
        /// (0, 50] return false with all outputs set to zero.
        /// </summary>
        private static bool CalculateSRampS1S2S3(double t3, double v3, double rampPercentage,
                                            out double t1, out double t2, out double v1,
                                            out double v2, out double a, out double j)
        {
            if ((rampPercentage > 50) || (rampPercentage <= 0))
            {
                t1 = t2 = v1 = v2 = a = j = 0;
                return false;
            }

            t1 = t3 * rampPercentage / 100;
            t2 = t3 - t1;

            j = v3 / ((t1 * t3) - (t1 * t1 / 2.0) - ((t3 - t2) * (t3 - t2) / 2.0));

            v1 = j * (t1 * t1) / 2.0;
            a = j * t1;

            if (t2 == 0)
            {
                v2 = v1;
            }
            else
            {
                v2 = v1 + (a * (t2 - t1));
            }

            return true;
        }

        private void AddLineTo(List<Point> points, double x, double y)
        {
            points.Add(new Point(x, y));
        }

        /// <summary>
        /// Makes a one-figure path geometry using the current profile colour and thickness.
        /// PopulatePath fills in its segments.
        /// </summary>
        private Path CreatePath(double xStart, double yStart)
        {
            var figure = new PathFigure
            {
                StartPoint = new Point(xStart, yStart),
                Segments = new PathSegmentCollection()
            };
            var geometry = new PathGeometry { Figures = new PathFigureCollection { figure } };
            return new Path { Data = geometry, Stroke = new SolidColorBrush(ProfileLineColor), StrokeThickness = ProfileLineThickness };
        }

        /// <summary>
        /// Replaces the path's first figure with a single polyline through the given points,
        /// starting at the first point. The path is created on first use, which is why it is passed
        /// by ref. With an empty list the path is left unchanged.
        /// </summary>
        private void PopulatePath(ref Path path, List<Point> points)
        {
            if (points != null & points.Count > 0)
            {
                if (path == null)
                {
                    path = CreatePath(points[0].X, points[0].Y);
                }
                var figure = ((PathGeometry)path.Data).Figures[0];
                var line = new PolyLineSegment { Points = new PointCollection(points) };
                figure.StartPoint = points[0];
                figure.Segments.Clear();
                figure.Segments.Add(line);
            }
        }

        /// <summary>
        /// Samples one ramp as canvas points. X is in pixels through SecondsToPixels, and Y is
        /// speed in the same units as v3, growing downward. The ramp share comes from the
        /// RampPercentage property, with 0 replaced by 0.1. Each phase steps by t3/200 and then
        /// adds its exact end point, so each boundary appears even when the step does not divide it
        /// evenly. The result is null only when CalculateSRampS1S2S3 rejects the percentage.
        /// </summary>
        private System.Collections.Generic.List<System.Windows.Point> CalculatePointsInRamp(double t3, double v3, double rampPercentage)
        {
            List<Point> points = new List<Point>();

            double specificRampPerc = RampPercentage <= 0 ? .1 : RampPercentage;

            double t1;
            double t2;
            double v1;
            double v2;
            double a;
            double j;

            bool success = CalculateSRampS1S2S3(t3, v3, specificRampPerc,
                                                out t1, out t2, out v1,
                                                out v2, out a, out j);

            double timeStepTotal = t3 / 200;

            if (success == true)
            {
                double t = 0;
                double y = 0;

                // use a little line to start us on Y = 0 (no need to move to that location)
                double x = 0;
                y = 0;
                AddLineTo(points, x, y);

                // Jerk phase: speed grows as j·t²/2.
                while (t + timeStepTotal < t1)
                {
                    t = t + timeStepTotal;
                    AddLineTo(points, SecondsToPixels(t), j * t * t / 2);
                }

                if (t < t1)
                {
                    AddLineTo(points, SecondsToPixels(t1), v1);
                }

                // Constant-acceleration phase. At a 50% ramp, t2 equals t1, so this loop adds
                // nothing.
                if (t2 != 0)
                {
                    t = t1;
                    while (t + timeStepTotal < t2)
                    {
                        t = t + timeStepTotal;
                        AddLineTo(points, SecondsToPixels(t), v1 + a * (t - t1));
                    }
                    if (t < t2)
                    {
                        AddLineTo(points, SecondsToPixels(t2), v2);
                    }
                }

                if (t2 == 0)
                {
                    t = t1;
                }
                else
                {
                    t = t2;
                }

                // Decreasing-acceleration phase, ending at speed v3 when t reaches t3.
                while (t + timeStepTotal < t3)
                {
                    t = t + timeStepTotal;
                    AddLineTo(points, SecondsToPixels(t), v2 + a * (t - t2) - j * ((t - t2) * (t - t2) / 2));
                }


                if (t < t3)
                {
                    AddLineTo(points, SecondsToPixels(t3), v3);
                }

                return points;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Mirrors each Y about the given line (y → 2·about − y). For example, with about = 100, a
        /// point at y = 0 moves to 200. Lists with fewer than two points are left unchanged.
        /// </summary>
        private void FlipVertically(List<Point> points, double about)
        {
            if (points != null && points.Count > 1)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    Point pt = points[i];
                    points[i] = new Point(pt.X, about + (about - pt.Y));
                }
            }
        }

        /// <summary>
        /// Shifts every point in place by the given amounts.
        /// </summary>
        private void Offset(List<Point> points, double xAmount, double yAmount)
        {
            if (points != null && points.Count > 0)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    Point pt = points[i];
                    points[i] = new Point(pt.X + xAmount, pt.Y + yAmount);
                }
            }
        }

        /// <summary>
        /// Horizontal extent measured from the first and last points only. This works because ramp
        /// points are in time order. Lists with fewer than two points report zero.
        /// </summary>
        private static double WidthOfList(List<Point> points)
        {
            double answer = 0;
            if (points != null && points.Count > 1)
            {

                answer = Math.Abs(points[0].X - points[points.Count - 1].X);
            }

            return answer;
        }

        /// <summary>
        /// Vertical extent from the first and last points only. For a ramp this is v3, since it
        /// runs from 0 to v3.
        /// </summary>
        private static double HeightOfList(List<Point> points)
        {
            double answer = 0;
            if (points != null && points.Count > 1)
            {
                answer = Math.Abs(points[0].Y - points[points.Count - 1].Y);
            }

            return answer;
        }

        /// <summary>
        /// Builds the full profile in coordinates relative to (LeftPixel, TopPixel), and positions
        /// the guide lines and the time and X-axis labels to match. The drawable height is used as
        /// v3, so full speed reaches the top margin. The accel ramp is flipped so it rises from the
        /// bottom. The decel ramp is left as sampled, so it falls from the top. It is then shifted
        /// so it ends at UsableWidth. Appending it to the accel points makes the polyline draw the
        /// plateau as a straight line joining them.
        /// </summary>
        private System.Collections.Generic.List<System.Windows.Point> ForwardMotionPath()
        {
            double height = BottomPixel - TopPixel;

            List<Point> points1 = CalculatePointsInRamp(AccelTimeSeconds, height, RampPercentage);

            List<Point> points2 = CalculatePointsInRamp(DecelTimeSeconds, height, RampPercentage);

            if (points1 != null && points2 != null)
            {
                double width1 = WidthOfList(points1);

                double width2 = WidthOfList(points2);

                // Absolute X where acceleration ends. The dashed max-speed line runs from the Y
                // axis to here, and a vertical guide drops from here.
                double accelEndPixel = width1 + LeftPixel;

                SetProfileSpeedLineAttributes(_lineProfileSpeedPositive, LeftPixel, TopPixel, accelEndPixel, TopPixel);
                SetProfileSpeedLineAttributes(_lineProfileEndAccel, accelEndPixel, BottomPixel, accelEndPixel, TopPixel);

                // The time-span arrows sit halfway down the bottom margin. Each time label is
                // centred over its ramp width.
                SetTimeLineAttributes(_lineAccelTime, LeftPixel, BottomPixel + BottomMarginWidthPixels / 2, accelEndPixel, BottomPixel + BottomMarginWidthPixels / 2);
                Canvas.SetLeft(textAccelTime, LeftPixel + (width1 / 2) - textAccelTime.DesiredSize.Width / 2);
                Canvas.SetTop(textAccelTime, BottomPixel + 1);


                double decelStartPixel = ForwardMotionEndPixel - width2;

                SetTimeLineAttributes(_lineDecelTime, decelStartPixel, BottomPixel + BottomMarginWidthPixels / 2, RightPixel, BottomPixel + BottomMarginWidthPixels / 2);
                Canvas.SetLeft(textDecelTime, decelStartPixel + (width2 / 2) - textDecelTime.DesiredSize.Width / 2);
                Canvas.SetTop(textDecelTime, BottomPixel + 1);

                SetProfileSpeedLineAttributes(_lineProfileStartDecel, decelStartPixel, BottomPixel, decelStartPixel, TopPixel);

                // Centres the X-axis label between the end of the accel ramp and the start of the
                // decel ramp.
                Canvas.SetLeft(textXAxisLabel, accelEndPixel + ((decelStartPixel - accelEndPixel) / 2) - textXAxisLabel.DesiredSize.Width / 2);
                Canvas.SetTop(textXAxisLabel, BottomPixel + 1);
                textXAxisLabel.Foreground = new SolidColorBrush(AxisLineColor);

                // HeightOfList(points1) equals the drawable height, so flipping about half of it
                // maps y to height − y.
                FlipVertically(points1, (HeightOfList(points1) / 2));
                // The shift equals UsableWidth − width2, because ForwardMotionEndPixel −
                // LeftMarginWidthPixels is RightPixel − LeftPixel.
                Offset(points2, ForwardMotionEndPixel - LeftMarginWidthPixels - width2, 0);
                points1.AddRange(points2);
            }
            return points1;
        }

        #endregion  //calculations

        /// <summary>
        /// Refreshes label text, axes and the profile path. It does nothing before Loaded has
        /// created the shapes. Speed is shown with two decimals followed directly by SpeedUnits,
        /// for example "50.00Hz". Times are shown with three decimals and "s", for example
        /// "0.200s".
        /// </summary>
        private void DrawProfile()
        {
            if (_lineXAxis != null)
            {
                string maxSpeedString = string.Format("{0:0.00}", MaxSpeed);
                string timeAccelString = string.Format("{0:0.000}", AccelTimeSeconds);
                string timeDecelString = string.Format("{0:0.000}", DecelTimeSeconds);

                textMaxSpeed.Text = maxSpeedString + SpeedUnits;
                textAccelTime.Text = timeAccelString + "s";
                textDecelTime.Text = timeDecelString + "s";
                textYAxisLabel.Text = YAxisLabel;

                DrawAxes();

                List<Point> points = ForwardMotionPath();
                if (points != null)
                {
                    // The path's points are relative. Placing the path at (LeftPixel, TopPixel)
                    // puts x = 0 on the Y axis and y = 0 on the top margin.
                    PopulatePath(ref _profilePath, points);
                    if (!canvasDrawing.Children.Contains(_profilePath))
                    {
                        canvasDrawing.Children.Add(_profilePath);
                    }
                    _profilePath.SetValue(Canvas.LeftProperty, LeftPixel);
                    _profilePath.SetValue(Canvas.TopProperty, TopPixel);
                }
                Canvas.SetLeft(textYAxisLabel, 2);
                // Positions the Y-axis label from the left edge. Its vertical offset uses half the
                // label's measured width around the control's vertical midpoint.
                Canvas.SetTop(textYAxisLabel, MidYPixel + textYAxisLabel.DesiredSize.Width / 2);
                textYAxisLabel.Foreground = new SolidColorBrush(AxisLineColor);
            }
        }

        /// <summary>
        /// The first DrawProfile call positions the shapes before AddDrawingObjectsToCanvas puts
        /// them on the canvas. DrawProfile adds the profile path to the canvas itself.
        /// </summary>
        void ReferenceProfileControl_Loaded(object sender, RoutedEventArgs e)
        {
            CreateDrawingObjects();
            DrawProfile();
            AddDrawingObjectsToCanvas();
        }

        /// <summary>
        /// Shared change callback for every registered property. It redraws only when the sender is
        /// this control type.
        /// </summary>
        private static void OnChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ReferenceProfileControl ctl = sender as ReferenceProfileControl;
            if (ctl != null)
            {
                ctl.DrawProfile();
            }
        }
    }
}
