/*
 * Turns a few reference and rate inputs into the coordinates and label strings of a ramp chart,
 * with fixed X positions running from 20 to 860. A caller sets MinReference, MaxReference,
 * RampRate, MaxRateChangeDecel and SrampPercentage, then calls UpdateSrampCanvas with integer mode
 * codes. That one method computes the ramp times and reference drops and picks a scale step for
 * each axis. It then writes every result into the Point and string dependency properties for axis
 * lines, tick marks, labels and the curve's end and control points. No code here draws anything or
 * registers change callbacks, so outputs change only when UpdateSrampCanvas runs, and inputs set
 * later have no effect until it is called again.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace FenveZa.Virgo.UI.Views.GT8.Ramps.Dialogs.SrampDecelControl
{
    /// <summary>
    /// This class holds the bezier figure
    /// </summary>
    public class BezierFigure : Control
    {
        #region Fields
        /// <summary>
        /// SrampPercentage is read only when srampMode is not 0. Mode 1 takes that percentage of
        /// percentageRange as the time of each rounded part. Other modes divide the rate base by it
        /// to get rateDecel, so a zero there gives an infinite rateDecel in double arithmetic
        /// rather than an exception.
        /// </summary>
        public static readonly DependencyProperty SrampPercentageProperty = DependencyProperty.Register("SrampPercentage", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata(((double)(0))));
        /// <summary>
        /// UpdateSrampCanvas sets StartXaxis to EndXaxis as the bottom horizontal line at Y =
        /// bezierPointPercent + 20, running from X 20 to 860. It sets StartYaxis to EndYaxis as the
        /// vertical line at X 60, running from that bottom line up to Y 10. Until the method runs,
        /// all of these read (0,0).
        /// </summary>
        public static readonly DependencyProperty StartXaxisProperty = DependencyProperty.Register("StartXaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndXaxisProperty = DependencyProperty.Register("EndXaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartYaxisProperty = DependencyProperty.Register("StartYaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndYaxisProperty = DependencyProperty.Register("EndYaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));

        /// <summary>
        /// Helper guide lines. Y2, Y3 and Y4 are vertical lines rising from the bottom axis at
        /// EndPoint1.X, StartPoint2.X and EndPoint2.X. X2, X3 and X4 are horizontal lines from X 60
        /// to 860, at the full-range level (Y 20), at EndPoint1.Y and at StartPoint2.Y. In the
        /// triangle form X4 collapses to the point (0,0).
        /// </summary>
        public static readonly DependencyProperty StartY2AxisProperty = DependencyProperty.Register("StartY2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndY2AxisProperty = DependencyProperty.Register("EndY2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartY3AxisProperty = DependencyProperty.Register("StartY3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndY3AxisProperty = DependencyProperty.Register("EndY3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartY4AxisProperty = DependencyProperty.Register("StartY4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndY4AxisProperty = DependencyProperty.Register("EndY4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartX2AxisProperty = DependencyProperty.Register("StartX2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndX2AxisProperty = DependencyProperty.Register("EndX2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartX3AxisProperty = DependencyProperty.Register("StartX3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndX3AxisProperty = DependencyProperty.Register("EndX3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartX4AxisProperty = DependencyProperty.Register("StartX4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndX4AxisProperty = DependencyProperty.Register("EndX4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));

        /// <summary>
        /// Reference-value labels at X 20 on the left edge. Ref0 is the unit text near the bottom
        /// axis, Ref1 the full range at the top line, Ref2 the value at EndPoint1 and Ref3 the
        /// value at StartPoint2. The string properties are registered without metadata, so they
        /// read null until UpdateSrampCanvas assigns them.
        /// </summary>
        public static readonly DependencyProperty Ref0TextPosProperty = DependencyProperty.Register("Ref0TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Ref0TextProperty = DependencyProperty.Register("Ref0Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Ref1TextPosProperty = DependencyProperty.Register("Ref1TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Ref1TextProperty = DependencyProperty.Register("Ref1Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Ref2TextPosProperty = DependencyProperty.Register("Ref2TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Ref2TextProperty = DependencyProperty.Register("Ref2Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Ref3TextPosProperty = DependencyProperty.Register("Ref3TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Ref3TextProperty = DependencyProperty.Register("Ref3Text", typeof(string), typeof(BezierFigure));

        /// <summary>
        /// Time-axis ticks. TickN is a 10-unit vertical mark at X = 60 + 80·N, hanging below the
        /// bottom axis, and it is labelled N × xAxisPercent. So within UpdateSrampCanvas, 80 X
        /// units equal one xAxisPercent step of time.
        /// </summary>
        public static readonly DependencyProperty Tick0TextPosProperty = DependencyProperty.Register("Tick0TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick1StartProperty = DependencyProperty.Register("Tick1Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick1EndProperty = DependencyProperty.Register("Tick1End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick1TextProperty = DependencyProperty.Register("Tick1Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick1TextPosProperty = DependencyProperty.Register("Tick1TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick2StartProperty = DependencyProperty.Register("Tick2Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick2EndProperty = DependencyProperty.Register("Tick2End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick2TextProperty = DependencyProperty.Register("Tick2Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick2TextPosProperty = DependencyProperty.Register("Tick2TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick3StartProperty = DependencyProperty.Register("Tick3Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick3EndProperty = DependencyProperty.Register("Tick3End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick3TextProperty = DependencyProperty.Register("Tick3Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick3TextPosProperty = DependencyProperty.Register("Tick3TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick4StartProperty = DependencyProperty.Register("Tick4Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick4EndProperty = DependencyProperty.Register("Tick4End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick4TextProperty = DependencyProperty.Register("Tick4Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick4TextPosProperty = DependencyProperty.Register("Tick4TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick5StartProperty = DependencyProperty.Register("Tick5Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick5EndProperty = DependencyProperty.Register("Tick5End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick5TextProperty = DependencyProperty.Register("Tick5Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick5TextPosProperty = DependencyProperty.Register("Tick5TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick6StartProperty = DependencyProperty.Register("Tick6Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick6EndProperty = DependencyProperty.Register("Tick6End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick6TextProperty = DependencyProperty.Register("Tick6Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick6TextPosProperty = DependencyProperty.Register("Tick6TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick7StartProperty = DependencyProperty.Register("Tick7Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick7EndProperty = DependencyProperty.Register("Tick7End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick7TextProperty = DependencyProperty.Register("Tick7Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick7TextPosProperty = DependencyProperty.Register("Tick7TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick8StartProperty = DependencyProperty.Register("Tick8Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick8EndProperty = DependencyProperty.Register("Tick8End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick8TextProperty = DependencyProperty.Register("Tick8Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick8TextPosProperty = DependencyProperty.Register("Tick8TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick9StartProperty = DependencyProperty.Register("Tick9Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick9EndProperty = DependencyProperty.Register("Tick9End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick9TextProperty = DependencyProperty.Register("Tick9Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick9TextPosProperty = DependencyProperty.Register("Tick9TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick10StartProperty = DependencyProperty.Register("Tick10Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick10EndProperty = DependencyProperty.Register("Tick10End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty Tick10TextProperty = DependencyProperty.Register("Tick10Text", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty Tick10TextPosProperty = DependencyProperty.Register("Tick10TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));

        /// <summary>
        /// MaxReference minus MinReference is the range the chart spans vertically. MaxReference
        /// also becomes the rate base when rateUnits is positive. RampRate and MaxRateChangeDecel
        /// divide that base, so zero in either gives infinite or NaN intermediates in double
        /// arithmetic, not an exception. Ref0Text is chosen from driveMode rather than from
        /// RefUnits.
        /// </summary>
        public static readonly DependencyProperty MinReferenceProperty = DependencyProperty.Register("MinReference", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));
        public static readonly DependencyProperty MaxReferenceProperty = DependencyProperty.Register("MaxReference", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));
        public static readonly DependencyProperty RefUnitsProperty = DependencyProperty.Register("RefUnits", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty RateUnitsProperty = DependencyProperty.Register("RateUnits", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty RateChangeUnitsProperty = DependencyProperty.Register("RateChangeUnits", typeof(string), typeof(BezierFigure));
        public static readonly DependencyProperty RampRateProperty = DependencyProperty.Register("RampRate", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));
        public static readonly DependencyProperty MaxRateChangeDecelProperty = DependencyProperty.Register("MaxRateChangeDecel", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));

        /// <summary>
        /// Curve outputs. StartPoint0 to StartPoint1 is a 5-unit lead-in at the top level.
        /// StartPoint1 to EndPoint1, with control BezierPoint1, is the first rounded part, and
        /// StartPoint2 to EndPoint2, with control BezierPoint2, is the second. EndPoint3 lies level
        /// with EndPoint2, further right along the bottom axis.
        /// </summary>
        public static readonly DependencyProperty StartPoint0Property = DependencyProperty.Register("StartPoint0", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartPoint1Property = DependencyProperty.Register("StartPoint1", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndPoint1Property = DependencyProperty.Register("EndPoint1", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty BezierPoint1Property = DependencyProperty.Register("BezierPoint1", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty StartPoint2Property = DependencyProperty.Register("StartPoint2", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndPoint2Property = DependencyProperty.Register("EndPoint2", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty BezierPoint2Property = DependencyProperty.Register("BezierPoint2", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));
        public static readonly DependencyProperty EndPoint3Property = DependencyProperty.Register("EndPoint3", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point( )));

        #endregion

        /// <summary>
        /// Overrides the default style key so the theme style looked up for this control is the one
        /// keyed by BezierFigure, rather than the key inherited from Control.
        /// </summary>
        static BezierFigure()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BezierFigure), new FrameworkPropertyMetadata(typeof(BezierFigure)));
        }

        public BezierFigure()
        {
        }

        #region Dependancy_Properties
        /// <summary>
        /// A plain auto-property, not a dependency property, so it cannot be a binding target and
        /// raises no change notification. UpdateSrampCanvas takes its mode as an int argument
        /// instead.
        /// </summary>
        public string SrampMode { get; set; }

        //Sramp Percentage
        public double SrampPercentage
        {
            get
            {
                return ((double)(GetValue(SrampPercentageProperty)));
            }
            set
            {
                SetValue(SrampPercentageProperty, value);
            }
        }


        /// <summary>
        /// The bottom axis. Its Y doubles as the zero level of the reference scale, and the tick
        /// marks and their labels are hung from it.
        /// </summary>
        public Point StartXaxis
        {
            get
            {
                return ((Point)(GetValue(StartXaxisProperty)));
            }
            set
            {
                SetValue(StartXaxisProperty, value);
            }
        }


        public Point EndXaxis
        {
            get
            {
                return ((Point)(GetValue(EndXaxisProperty)));
            }
            set
            {
                SetValue(EndXaxisProperty, value);
            }
        }


        /// <summary>
        /// Its start shares the bottom axis Y and its end is fixed at Y 10, so its length follows
        /// the chart height chosen from the range.
        /// </summary>
        public Point StartYaxis
        {
            get
            {
                return ((Point)(GetValue(StartYaxisProperty)));
            }
            set
            {
                SetValue(StartYaxisProperty, value);
            }
        }


        public Point EndYaxis
        {
            get
            {
                return ((Point)(GetValue(EndYaxisProperty)));
            }
            set
            {
                SetValue(EndYaxisProperty, value);
            }
        }


        public Point StartY2Axis
        {
            get
            {
                return ((Point)(GetValue(StartY2AxisProperty)));
            }
            set
            {
                SetValue(StartY2AxisProperty, value);
            }
        }


        public Point EndY2Axis
        {
            get
            {
                return ((Point)(GetValue(EndY2AxisProperty)));
            }
            set
            {
                SetValue(EndY2AxisProperty, value);
            }
        }


        public Point StartY3Axis
        {
            get
            {
                return ((Point)(GetValue(StartY3AxisProperty)));
            }
            set
            {
                SetValue(StartY3AxisProperty, value);
            }
        }


        public Point EndY3Axis
        {
            get
            {
                return ((Point)(GetValue(EndY3AxisProperty)));
            }
            set
            {
                SetValue(EndY3AxisProperty, value);
            }
        }


        public Point StartY4Axis
        {
            get
            {
                return ((Point)(GetValue(StartY4AxisProperty)));
            }
            set
            {
                SetValue(StartY4AxisProperty, value);
            }
        }


        public Point EndY4Axis
        {
            get
            {
                return ((Point)(GetValue(EndY4AxisProperty)));
            }
            set
            {
                SetValue(EndY4AxisProperty, value);
            }
        }


        public Point StartX2Axis
        {
            get
            {
                return ((Point)(GetValue(StartX2AxisProperty)));
            }
            set
            {
                SetValue(StartX2AxisProperty, value);
            }
        }


        public Point EndX2Axis
        {
            get
            {
                return ((Point)(GetValue(EndX2AxisProperty)));
            }
            set
            {
                SetValue(EndX2AxisProperty, value);
            }
        }


        public Point StartX3Axis
        {
            get
            {
                return ((Point)(GetValue(StartX3AxisProperty)));
            }
            set
            {
                SetValue(StartX3AxisProperty, value);
            }
        }


        public Point EndX3Axis
        {
            get
            {
                return ((Point)(GetValue(EndX3AxisProperty)));
            }
            set
            {
                SetValue(EndX3AxisProperty, value);
            }
        }


        public Point StartX4Axis
        {
            get
            {
                return ((Point)(GetValue(StartX4AxisProperty)));
            }
            set
            {
                SetValue(StartX4AxisProperty, value);
            }
        }


        public Point EndX4Axis
        {
            get
            {
                return ((Point)(GetValue(EndX4AxisProperty)));
            }
            set
            {
                SetValue(EndX4AxisProperty, value);
            }
        }


        /// <summary>
        /// Placed 20 units above the bottom axis at X 20, beside the zero end of the vertical
        /// scale.
        /// </summary>
        public Point Ref0TextPos
        {
            get
            {
                return ((Point)(GetValue(Ref0TextPosProperty)));
            }
            set
            {
                SetValue(Ref0TextPosProperty, value);
            }
        }


        public string Ref0Text
        {
            get
            {
                return ((string)(GetValue(Ref0TextProperty)));
            }
            set
            {
                SetValue(Ref0TextProperty, value);
            }
        }


        public Point Ref1TextPos
        {
            get
            {
                return ((Point)(GetValue(Ref1TextPosProperty)));
            }
            set
            {
                SetValue(Ref1TextPosProperty, value);
            }
        }


        /// <summary>
        /// Formatted with "F1", so a range of 50 shows "50.0". ToString uses the current culture,
        /// so the decimal separator follows it.
        /// </summary>
        public string Ref1Text
        {
            get
            {
                return ((string)(GetValue(Ref1TextProperty)));
            }
            set
            {
                SetValue(Ref1TextProperty, value);
            }
        }


        /// <summary>
        /// Set 10 units above EndPoint1's level at X 20, in both the trapezoid layout and the
        /// triangle form.
        /// </summary>
        public Point Ref2TextPos
        {
            get
            {
                return ((Point)(GetValue(Ref2TextPosProperty)));
            }
            set
            {
                SetValue(Ref2TextPosProperty, value);
            }
        }


        public string Ref2Text
        {
            get
            {
                return ((string)(GetValue(Ref2TextProperty)));
            }
            set
            {
                SetValue(Ref2TextProperty, value);
            }
        }


        /// <summary>
        /// (0,0) in the triangle form; otherwise 10 units above StartPoint2's level at X 20.
        /// </summary>
        public Point Ref3TextPos
        {
            get
            {
                return ((Point)(GetValue(Ref3TextPosProperty)));
            }
            set
            {
                SetValue(Ref3TextPosProperty, value);
            }
        }


        /// <summary>
        /// An empty string in the triangle form; otherwise Srt or Srx formatted with one decimal.
        /// </summary>
        public string Ref3Text
        {
            get
            {
                return ((string)(GetValue(Ref3TextProperty)));
            }
            set
            {
                SetValue(Ref3TextProperty, value);
            }
        }


        /// <summary>
        /// Placed under the origin at X 55, 10 units below the bottom axis, on the same row as the
        /// other tick labels.
        /// </summary>
        public Point Tick0TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick0TextPosProperty)));
            }
            set
            {
                SetValue(Tick0TextPosProperty, value);
            }
        }


        /// <summary>
        /// Odd-numbered ticks run from the axis down to 10 below it, and even-numbered ones from 10
        /// below back up. This is because UpdateSrampCanvas walks one Point in a zigzag; each tick
        /// is still the same vertical stroke.
        /// </summary>
        public Point Tick1Start
        {
            get
            {
                return ((Point)(GetValue(Tick1StartProperty)));
            }
            set
            {
                SetValue(Tick1StartProperty, value);
            }
        }


        public Point Tick1End
        {
            get
            {
                return ((Point)(GetValue(Tick1EndProperty)));
            }
            set
            {
                SetValue(Tick1EndProperty, value);
            }
        }


        /// <summary>
        /// Holds xAxisPercent with one decimal, for example "0.5", "1.0" or "25.0".
        /// </summary>
        public string Tick1Text
        {
            get
            {
                return ((string)(GetValue(Tick1TextProperty)));
            }
            set
            {
                SetValue(Tick1TextProperty, value);
            }
        }


        public Point Tick1TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick1TextPosProperty)));
            }
            set
            {
                SetValue(Tick1TextPosProperty, value);
            }
        }


        public Point Tick2Start
        {
            get
            {
                return ((Point)(GetValue(Tick2StartProperty)));
            }
            set
            {
                SetValue(Tick2StartProperty, value);
            }
        }


        public Point Tick2End
        {
            get
            {
                return ((Point)(GetValue(Tick2EndProperty)));
            }
            set
            {
                SetValue(Tick2EndProperty, value);
            }
        }


        public string Tick2Text
        {
            get
            {
                return ((string)(GetValue(Tick2TextProperty)));
            }
            set
            {
                SetValue(Tick2TextProperty, value);
            }
        }


        public Point Tick2TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick2TextPosProperty)));
            }
            set
            {
                SetValue(Tick2TextPosProperty, value);
            }
        }


        public Point Tick3Start
        {
            get
            {
                return ((Point)(GetValue(Tick3StartProperty)));
            }
            set
            {
                SetValue(Tick3StartProperty, value);
            }
        }


        public Point Tick3End
        {
            get
            {
                return ((Point)(GetValue(Tick3EndProperty)));
            }
            set
            {
                SetValue(Tick3EndProperty, value);
            }
        }


        public string Tick3Text
        {
            get
            {
                return ((string)(GetValue(Tick3TextProperty)));
            }
            set
            {
                SetValue(Tick3TextProperty, value);
            }
        }


        public Point Tick3TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick3TextPosProperty)));
            }
            set
            {
                SetValue(Tick3TextPosProperty, value);
            }
        }


        public Point Tick4Start
        {
            get
            {
                return ((Point)(GetValue(Tick4StartProperty)));
            }
            set
            {
                SetValue(Tick4StartProperty, value);
            }
        }


        public Point Tick4End
        {
            get
            {
                return ((Point)(GetValue(Tick4EndProperty)));
            }
            set
            {
                SetValue(Tick4EndProperty, value);
            }
        }


        public string Tick4Text
        {
            get
            {
                return ((string)(GetValue(Tick4TextProperty)));
            }
            set
            {
                SetValue(Tick4TextProperty, value);
            }
        }


        public Point Tick4TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick4TextPosProperty)));
            }
            set
            {
                SetValue(Tick4TextPosProperty, value);
            }
        }


        public Point Tick5Start
        {
            get
            {
                return ((Point)(GetValue(Tick5StartProperty)));
            }
            set
            {
                SetValue(Tick5StartProperty, value);
            }
        }


        public Point Tick5End
        {
            get
            {
                return ((Point)(GetValue(Tick5EndProperty)));
            }
            set
            {
                SetValue(Tick5EndProperty, value);
            }
        }


        public string Tick5Text
        {
            get
            {
                return ((string)(GetValue(Tick5TextProperty)));
            }
            set
            {
                SetValue(Tick5TextProperty, value);
            }
        }


        public Point Tick5TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick5TextPosProperty)));
            }
            set
            {
                SetValue(Tick5TextPosProperty, value);
            }
        }


        public Point Tick6Start
        {
            get
            {
                return ((Point)(GetValue(Tick6StartProperty)));
            }
            set
            {
                SetValue(Tick6StartProperty, value);
            }
        }


        public Point Tick6End
        {
            get
            {
                return ((Point)(GetValue(Tick6EndProperty)));
            }
            set
            {
                SetValue(Tick6EndProperty, value);
            }
        }


        public string Tick6Text
        {
            get
            {
                return ((string)(GetValue(Tick6TextProperty)));
            }
            set
            {
                SetValue(Tick6TextProperty, value);
            }
        }


        public Point Tick6TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick6TextPosProperty)));
            }
            set
            {
                SetValue(Tick6TextPosProperty, value);
            }
        }


        public Point Tick7Start
        {
            get
            {
                return ((Point)(GetValue(Tick7StartProperty)));
            }
            set
            {
                SetValue(Tick7StartProperty, value);
            }
        }


        public Point Tick7End
        {
            get
            {
                return ((Point)(GetValue(Tick7EndProperty)));
            }
            set
            {
                SetValue(Tick7EndProperty, value);
            }
        }


        public string Tick7Text
        {
            get
            {
                return ((string)(GetValue(Tick7TextProperty)));
            }
            set
            {
                SetValue(Tick7TextProperty, value);
            }
        }


        public Point Tick7TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick7TextPosProperty)));
            }
            set
            {
                SetValue(Tick7TextPosProperty, value);
            }
        }


        public Point Tick8Start
        {
            get
            {
                return ((Point)(GetValue(Tick8StartProperty)));
            }
            set
            {
                SetValue(Tick8StartProperty, value);
            }
        }


        public Point Tick8End
        {
            get
            {
                return ((Point)(GetValue(Tick8EndProperty)));
            }
            set
            {
                SetValue(Tick8EndProperty, value);
            }
        }


        public string Tick8Text
        {
            get
            {
                return ((string)(GetValue(Tick8TextProperty)));
            }
            set
            {
                SetValue(Tick8TextProperty, value);
            }
        }


        public Point Tick8TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick8TextPosProperty)));
            }
            set
            {
                SetValue(Tick8TextPosProperty, value);
            }
        }


        public Point Tick9Start
        {
            get
            {
                return ((Point)(GetValue(Tick9StartProperty)));
            }
            set
            {
                SetValue(Tick9StartProperty, value);
            }
        }


        public Point Tick9End
        {
            get
            {
                return ((Point)(GetValue(Tick9EndProperty)));
            }
            set
            {
                SetValue(Tick9EndProperty, value);
            }
        }


        public string Tick9Text
        {
            get
            {
                return ((string)(GetValue(Tick9TextProperty)));
            }
            set
            {
                SetValue(Tick9TextProperty, value);
            }
        }


        public Point Tick9TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick9TextPosProperty)));
            }
            set
            {
                SetValue(Tick9TextPosProperty, value);
            }
        }


        /// <summary>
        /// The last tick, at X 860, lines up with the right end of the bottom axis and of the X2 to
        /// X4 guide lines.
        /// </summary>
        public Point Tick10Start
        {
            get
            {
                return ((Point)(GetValue(Tick10StartProperty)));
            }
            set
            {
                SetValue(Tick10StartProperty, value);
            }
        }


        public Point Tick10End
        {
            get
            {
                return ((Point)(GetValue(Tick10EndProperty)));
            }
            set
            {
                SetValue(Tick10EndProperty, value);
            }
        }


        public string Tick10Text
        {
            get
            {
                return ((string)(GetValue(Tick10TextProperty)));
            }
            set
            {
                SetValue(Tick10TextProperty, value);
            }
        }


        public Point Tick10TextPos
        {
            get
            {
                return ((Point)(GetValue(Tick10TextPosProperty)));
            }
            set
            {
                SetValue(Tick10TextPosProperty, value);
            }
        }


        /// <summary>
        /// Nothing validates or coerces this value. If MinReference exceeds MaxReference, the range
        /// is negative, and the Y-scale ladder files it under the smallest step of 10.
        /// </summary>
        public double MinReference
        {
            get
            {
                return ((double)(GetValue(MinReferenceProperty)));
            }
            set
            {
                SetValue(MinReferenceProperty, value);
            }
        }


        /// <summary>
        /// When UpdateSrampCanvas gets a positive rateUnits, this value is also the rate base, so
        /// it then affects rampTime as well as the range.
        /// </summary>
        public double MaxReference
        {
            get
            {
                return ((double)(GetValue(MaxReferenceProperty)));
            }
            set
            {
                SetValue(MaxReferenceProperty, value);
            }
        }


        public string RefUnits
        {
            get
            {
                return ((string)(GetValue(RefUnitsProperty)));
            }
            set
            {
                SetValue(RefUnitsProperty, value);
            }
        }


        public string RateUnits
        {
            get
            {
                return ((string)(GetValue(RateUnitsProperty)));
            }
            set
            {
                SetValue(RateUnitsProperty, value);
            }
        }


        public string RateChangeUnits
        {
            get
            {
                return ((string)(GetValue(RateChangeUnitsProperty)));
            }
            set
            {
                SetValue(RateChangeUnitsProperty, value);
            }
        }


        /// <summary>
        /// Divides the rate base to give rampTime. A larger rate shortens rampTime and shrinks the
        /// rounded parts, whose drop Srt grows with rampTime squared.
        /// </summary>
        public double RampRate
        {
            get
            {
                return ((double)(GetValue(RampRateProperty)));
            }
            set
            {
                SetValue(RampRateProperty, value);
            }
        }

        /// <summary>
        /// This method updates the sramp and decel curves depending on 
        /// the modes selected by user
        /// </summary>
        /// <param name="srampMode"></param>
        /// <param name="driveMode"></param>
        /// <param name="rateUnits"></param>
        public void UpdateSrampCanvas(int srampMode, int driveMode, int rateUnits)
        {
            // The range the chart covers vertically. Every Y position below is this range, or a
            // part of it, scaled at 100 units per yaxisPercent.
            double speedRange = MaxReference - MinReference;
            // The rate base is 100 when driveMode is 1, the case labelled "Hz" further down, and
            // 1000 for any other driveMode.
            double speedrefHzRpm = (driveMode == 1) ? 100 : 1000;

            // Any positive rateUnits, not only 1, replaces the base with MaxReference; zero or a
            // negative value keeps the drive-mode constant.
            if (rateUnits > 0)
            {
                speedrefHzRpm = MaxReference;
            }

            // Set when the two rounded parts would overlap. The curve is then laid out as two
            // halves meeting in the middle, with no straight part between them.
            bool triangleForm = false;
            // Example: base 100 and RampRate 10 give rampTime 10. A zero RampRate gives positive
            // infinity here rather than throwing.
            double rampTime = speedrefHzRpm / RampRate;

            double rateAccel;
            // Srt and Srx start at 0 so that mode 1, which never sets them, places EndPoint1 on
            // the top line and labels Ref3 "0.0". Dsrt stays 0 everywhere except the trapezoid
            // path of the third mode group.
            double Srt = 0;
            double Srx = 0;
            double trapezeRamp;
            double Dsrt = 0;
            double percentageRange;
            // Used as a time on the X scale: it is StartPoint2's offset from the origin and a term
            // of sec. Example: a range of 50 over rampTime 10 gives 5.
            percentageRange = speedRange / rampTime;
            // Mode 0 uses the single limit MaxRateChangeDecel for both rounded parts, so the curve
            // is symmetric.
            if (srampMode == 0)
            {
                // Example: base 100 and MaxRateChangeDecel 20 give rateAccel 5. With rampTime 10,
                // Srt = 100 / 10 = 10, the reference drop covered by each rounded part.
                rateAccel = speedrefHzRpm / MaxRateChangeDecel;
                Srt = rampTime * rampTime / (2 * rateAccel);
                // The first rounded part drops Srt and the second covers the last Srt, so a
                // straight part exists only if the range exceeds 2·Srt. Example: 50 > 20, so
                // trapezeRamp = 10 / 5 = 2 time units per rounded part.
                if (speedRange > 2 * Srt)
                {
                    trapezeRamp = rampTime / rateAccel;
                }
                else
                {
                    // Here the parts meet. Example: MaxRateChangeDecel 100 gives rateAccel 1 and
                    // Srt 50, and 50 is not above 100, so trapezeRamp = 2·√50 − 5 ≈ 9.14. Below,
                    // that value is the whole width of the curve. A negative range makes the
                    // square root NaN.
                    trapezeRamp = 2 * Math.Sqrt(speedRange / rateAccel) - percentageRange;
                    triangleForm = true;
                }
            }
            else if (srampMode == 1)
            {
                // Mode 1 has no rate-change limit. Each rounded part takes SrampPercentage percent
                // of percentageRange and drops nothing vertically, because Srt stays 0. Example: 5
                // × 20 / 100 = 1. This branch never sets triangleForm.
                trapezeRamp = percentageRange * SrampPercentage / 100;
            }
            else
            {
                // Every mode other than 0 and 1 lands here. The first part is limited by
                // MaxRateChangeDecel and the second by SrampPercentage, which gives separate drops
                // Srt and Srx.
                rateAccel = speedrefHzRpm / MaxRateChangeDecel;
                double rateDecel = speedrefHzRpm / SrampPercentage;
                Srt = rampTime * rampTime / (2 * rateAccel);
                Srx = rampTime * rampTime / (2 * rateDecel);
                // The straight-part test uses Srt only. Dsrt, the second part's time, is computed
                // only on this path.
                if (speedRange > 2 * Srt)
                {
                    trapezeRamp = rampTime / rateAccel;
                    Dsrt = rampTime / rateDecel;
                }
                else
                {
                    // In this form, Srx and rateDecel play no further part; both halves are laid
                    // out from trapezeRamp alone.
                    trapezeRamp = 2 * Math.Sqrt(speedRange / rateAccel) - percentageRange;
                    triangleForm = true;
                }
            }
            //Percentage/Sec
            int yaxisPercent;
            #region yAxisPercentRange
            // Picks the Y scale step from the range, with 100 Y units per step. Example: a range
            // of 75 falls in (50, 100], so the step is 20 and the chart is 375 units tall.
            if (speedRange <= 50)
            {
                yaxisPercent = 10;
            }
            else if (speedRange > 50 && speedRange <= 100)
            {
                yaxisPercent = 20;
            }
            else if (speedRange > 100 && speedRange <= 250)
            {
                yaxisPercent = 50;
            }
            else if (speedRange > 250 && speedRange <= 500)
            {
                yaxisPercent = 100;
            }
            else if (speedRange > 500 && speedRange <= 700)
            {
                yaxisPercent = 140;
            }
            else if (speedRange > 700 && speedRange <= 1000)
            {
                yaxisPercent = 250;
            }
            else if (speedRange > 1000)
            {
                yaxisPercent = 500;
            }
            else
            {
                // Reached only when speedRange is NaN, since every other double satisfies one of
                // the comparisons above.
                yaxisPercent = 10;
            }
            #endregion
            // Height in canvas units from the full-range level at Y 20 down to the bottom axis.
            // For ranges up to 1000 it never exceeds 500, for example 50/10, 100/20 and 700/140
            // all give 500. Above 1000 it keeps growing; a range of 5000 gives 1000.
            double bezierPointPercent = (speedRange / yaxisPercent) * 100;
            // This initial value also stands when sec is NaN, because no branch below matches NaN.
            double xAxisPercent = 0.5;
            #region xAxisPercentRange
            // Example: 5 + 2·2 = 9, which falls in [5, 10], so each tick step is 1 and the ten
            // ticks cover 10.
            double sec = percentageRange + trapezeRamp * 2; //To calculate xAxis Time
            // A sec of exactly 5 matches this first test, so the next test only ever catches
            // values above 5. The chosen step fits sec within the ten ticks for sec up to 250 (10
            // × 25); X positions are not clamped past that.
            if (sec <= 5)
            {
                xAxisPercent = 0.5;
            }
            else if (sec >= 5 && sec <= 10)
            {
                xAxisPercent = 1;
            }
            else if (sec > 10 && sec <= 50)
            {
                xAxisPercent = 5;
            }
            else if (sec > 50 && sec <= 100)
            {
                xAxisPercent = 10;
            }
            else if (sec > 100)
            {
                xAxisPercent = 25;
            }
            #endregion

            // Example: a height of 500 puts the bottom axis at Y 520, from X 20 to 860.
            Point pointX = new Point(20, bezierPointPercent + 20);
            StartXaxis = pointX;
            // Point is a struct, so each property assignment stores a copy. Mutating and reusing
            // pointX does not change values already set.
            pointX.X = pointX.X + 840;
            EndXaxis = pointX;
            // X 60 is the time origin that every X position below is measured from.
            pointX.X = 60;
            pointX.Y = bezierPointPercent + 20;
            StartYaxis = pointX;
            // Y 10 extends the vertical axis 10 units above the full-range level at Y 20.
            pointX.Y = 10;
            EndYaxis = pointX;

            //Secondary Axis
            pointX.X = 60;
            // Both terms are the same expression, so for any finite range this is 0 + 20. The
            // secondary line therefore marks the full-range level at Y 20, where the curve starts.
            pointX.Y = (bezierPointPercent - ((speedRange) / yaxisPercent) * 100) + 20;
            StartX2Axis = pointX;
            pointX.X = pointX.X + 800;
            EndX2Axis = pointX;
            // The top-line label sits 10 units above that line at X 20 and shows the range with
            // one decimal, for example "50.0".
            Point point0 = new Point(20, (bezierPointPercent - ((speedRange) / yaxisPercent) * 100 - 10) + 20);
            Ref1TextPos = point0;
            string ref1Label = speedRange.ToString("F1");
            Ref1Text = ref1Label;
            point0.X = 20;
            // Puts the unit label just above the bottom axis.
            point0.Y = StartXaxis.Y - 20;
            Ref0TextPos = point0;


            // Chosen by driveMode alone, "Hz" for 1 and "rpm" otherwise, whatever rateUnits is.
            string unitLabel = (driveMode == 1) ? "Hz" : "rpm";
            Ref0Text = unitLabel;

            // Ten ticks 80 units apart, starting at X 140 (X = 60 + 80·N). Y toggles between the
            // axis and 10 below it, so Start and End swap roles on alternate ticks.
            Point point1 = new Point(140, StartXaxis.Y);
            Tick1Start = point1;
            point1.Y = point1.Y + 10;
            Tick1End = point1;
            point1.X = point1.X + 80;
            Tick2Start = point1;
            point1.Y = point1.Y - 10;
            Tick2End = point1;
            point1.X = point1.X + 80;
            Tick3Start = point1;
            point1.Y = point1.Y + 10;
            Tick3End = point1;
            point1.X = point1.X + 80;
            Tick4Start = point1;
            point1.Y = point1.Y - 10;
            Tick4End = point1;
            point1.X = point1.X + 80;
            Tick5Start = point1;
            point1.Y = point1.Y + 10;
            Tick5End = point1;
            point1.X = point1.X + 80;
            Tick6Start = point1;
            point1.Y = point1.Y - 10;
            Tick6End = point1;
            point1.X = point1.X + 80;
            Tick7Start = point1;
            point1.Y = point1.Y + 10;
            Tick7End = point1;
            point1.X = point1.X + 80;
            Tick8Start = point1;
            point1.Y = point1.Y - 10;
            Tick8End = point1;
            point1.X = point1.X + 80;
            Tick9Start = point1;
            point1.Y = point1.Y + 10;
            Tick9End = point1;
            point1.X = point1.X + 80;
            Tick10Start = point1;
            point1.Y = point1.Y - 10;
            Tick10End = point1;

            point1.X = 55;
            point1.Y = StartXaxis.Y + 10;
            Tick0TextPos = point1;

            // All tick labels share one row, 10 units below the bottom axis. Each label sits 10
            // units left of its tick: 130 for Tick1 at 140, then every 80 units.
            point1.X = 55;
            point1.Y = StartXaxis.Y + 10;
            Tick0TextPos = point1;
            point1.X = 130;
            Tick1TextPos = point1;
            // Tick N reads N × xAxisPercent with one decimal, so with step 0.5 the labels run from
            // "0.5" to "5.0".
            string tick1Label = xAxisPercent.ToString("F1");
            Tick1Text = tick1Label;
            point1.X = point1.X + 80;
            Tick2TextPos = point1;

            string tick2Label = (xAxisPercent * 2).ToString("F1");
            Tick2Text = tick2Label;
            point1.X = point1.X + 80;
            Tick3TextPos = point1;
            string tick3Label = (xAxisPercent * 3).ToString("F1");
            Tick3Text = tick3Label;
            point1.X = point1.X + 80;
            Tick4TextPos = point1;
            string tick4Label = (xAxisPercent * 4).ToString("F1");
            Tick4Text = tick4Label;
            point1.X = point1.X + 80;
            Tick5TextPos = point1;
            string tick5Label = (xAxisPercent * 5).ToString("F1");
            Tick5Text = tick5Label;
            point1.X = point1.X + 80;
            Tick6TextPos = point1;
            string tick6Label = (xAxisPercent * 6).ToString("F1");
            Tick6Text = tick6Label;
            point1.X = point1.X + 80;
            Tick7TextPos = point1;
            string tick7Label = (xAxisPercent * 7).ToString("F1");
            Tick7Text = tick7Label;
            point1.X = point1.X + 80;
            Tick8TextPos = point1;
            string tick8Label = (xAxisPercent * 8).ToString("F1");
            Tick8Text = tick8Label;
            point1.X = point1.X + 80;
            Tick9TextPos = point1;
            string tick9Label = (xAxisPercent * 9).ToString("F1");
            Tick9Text = tick9Label;
            point1.X = point1.X + 80;
            Tick10TextPos = point1;
            string tick10Label = (xAxisPercent * 10).ToString("F1");
            Tick10Text = tick10Label;

            // The curve starts at the full-range level: a 5-unit lead-in from X 55 to the origin
            // at X 60, both at Y 20.
            Point point = new Point(55, 20);
            StartPoint0 = point;
            point.X = point.X + 5;
            StartPoint1 = point;

            // From here, X = 60 + time / xAxisPercent × 80 and Y = 20 + drop / yaxisPercent × 100,
            // where drop is how far below the full range a point lies.
            if (!triangleForm)
            {
                // The first rounded part ends after trapezeRamp, Srt below the top. Example:
                // trapezeRamp 2, step 1, Srt 10 and Y step 10 give (220, 120). In mode 1 Srt is 0,
                // so this point stays on the top line.
                point.X = (trapezeRamp / xAxisPercent) * 80 + 60;
                point.Y = (Srt) / yaxisPercent * 100 + 20;
                EndPoint1 = point;

                // The control point sits halfway across the first part and level with its start,
                // so the curve leaves the top horizontally. Example: (140, 20).
                point.X = (trapezeRamp / xAxisPercent) * 40 + 60;
                point.Y = StartPoint1.Y;
                BezierPoint1 = point;
                // This symmetric layout serves every mode except 2, and mode 2 when both limits
                // give the same drop. Modes above 2 computed Srx in the third branch but still
                // take this path.
                if (srampMode != 2 || Srt == Srx)
                {
                    // The second part starts at time percentageRange, Srt above the bottom.
                    // Example: (5/1·80 + 60, (50 − 10)/10·100 + 20) = (460, 420).
                    point.X = (percentageRange / xAxisPercent) * 80 + 60;
                    point.Y = (speedRange - Srt) / yaxisPercent * 100 + 20;
                    StartPoint2 = point;
                    // The second part ends trapezeRamp later, on the bottom axis. Example: (620,
                    // 520).
                    point.X = point.X + (trapezeRamp / xAxisPercent) * 80;

                    //save the value for the use
                    double pointX2 = point.X;
                    point.Y = (speedRange) / yaxisPercent * 100 + 20;
                    EndPoint2 = point;
                    // The control point sits halfway across the second part, level with its end on
                    // the bottom axis, so the curve arrives horizontally. Example: 460 + 80 = 540.
                    point.X = (trapezeRamp / xAxisPercent) * 40 + StartPoint2.X;
                    BezierPoint2 = point;

                    // EndPoint3 extends one tick width, 80 units, past EndPoint2. It uses the X
                    // saved before point.X was overwritten for the control point. Example: 700.
                    point.X = pointX2 + 80;
                    EndPoint3 = point;

                }
                else
                {
                    // Mode 2 with unequal limits. The second part uses its own drop Srx and time
                    // Dsrt, while the first part keeps Srt and trapezeRamp.
                    point.X = (percentageRange / xAxisPercent) * 80 + 60;
                    point.Y = ((speedRange - Srx) / yaxisPercent) * 100 + 20;
                    StartPoint2 = point;
                    // Example: base 100 and SrampPercentage 50 give rateDecel 2, Srx = 100/4 = 25
                    // and Dsrt = 5. With a range of 50, the second part starts at Y (50 −
                    // 25)/10·100 + 20 = 270 and spans 5/1·80 = 400 units.
                    point.X = point.X + (Dsrt / xAxisPercent) * 80;

                    //save the value for the use
                    double pointX2 = point.X;
                    point.Y = (speedRange) / yaxisPercent * 100 + 20;
                    EndPoint2 = point;
                    point.X = (Dsrt / xAxisPercent) * 40 + StartPoint2.X;
                    BezierPoint2 = point;

                    point.X = pointX2 + 80;
                    EndPoint3 = point;
                }


                // The vertical guide lines run from the bottom axis up to Y 10 at the three
                // joints: EndPoint1, StartPoint2 and EndPoint2. Both mode layouts share them.
                pointX.X = EndPoint1.X;
                pointX.Y = bezierPointPercent + 20;
                StartY2Axis = pointX;
                pointX.Y = 10;
                EndY2Axis = pointX;

                pointX.X = StartPoint2.X;
                pointX.Y = bezierPointPercent + 20;
                StartY3Axis = pointX;
                pointX.Y = 10;
                EndY3Axis = pointX;

                pointX.X = EndPoint2.X;
                pointX.Y = bezierPointPercent + 20;
                StartY4Axis = pointX;
                pointX.Y = 10;
                EndY4Axis = pointX;

                // A horizontal guide at the first joint's level. Its label is the reference value
                // there, range minus Srt, for example 50 − 10 gives "40.0".
                pointX.X = 60;
                pointX.Y = EndPoint1.Y;
                StartX3Axis = pointX;
                pointX.X = pointX.X + 800;
                EndX3Axis = pointX;
                point0.X = 20;
                point0.Y = EndPoint1.Y - 10;
                Ref2TextPos = point0;
                string ref2Label = (speedRange - Srt).ToString("F1");
                Ref2Text = ref2Label;

                //Tick lines
                pointX.X = 60;
                // A horizontal guide at StartPoint2's level. Its label is that part's height above
                // zero, Srt or Srx, chosen by the same condition as the layout above.
                pointX.Y = StartPoint2.Y;
                StartX4Axis = pointX;
                pointX.X = pointX.X + 800;
                EndX4Axis = pointX;
                point0.X = 20;
                point0.Y = StartPoint2.Y - 10;
                Ref3TextPos = point0;
                if (srampMode != 2 || Srt == Srx)
                {
                    string ref3Label = Srt.ToString("F1");
                    Ref3Text = ref3Label;
                }
                else
                {
                    string ref3Label = Srx.ToString("F1");
                    Ref3Text = ref3Label;
                }


            }
            else
            {
                // Triangle form: the first half ends halfway across the total width trapezeRamp
                // and halfway down the range. Example: trapezeRamp ≈ 9.14 with step 5 (sec ≈ 23.3)
                // and height 500 gives X ≈ 133.1, Y 270.
                point.X = ((trapezeRamp / xAxisPercent) * 80) / 2 + 60;
                point.Y = ((speedRange / yaxisPercent) * 100) / 2 + 20;
                EndPoint1 = point;
                // The control point sits at the horizontal midpoint of the first half, level with
                // the top line.
                point.X = StartPoint1.X + ((EndPoint1.X - StartPoint1.X) / 2);
                point.Y = StartPoint1.Y;
                BezierPoint1 = point;
                // The second half starts exactly where the first ends, so the two rounded halves
                // join with no straight part between them.
                StartPoint2 = EndPoint1;

                // The second half ends at the full width on the bottom axis. Example: X ≈ 206.3, Y
                // 520.
                point.X = (trapezeRamp / xAxisPercent) * 80 + 60;
                point.Y = (speedRange) / yaxisPercent * 100 + 20;
                EndPoint2 = point;
                point.X = StartPoint2.X + ((EndPoint2.X - StartPoint2.X) / 2);
                point.Y = EndPoint2.Y;
                BezierPoint2 = point;

                // Unlike the trapezoid layout, EndPoint3 here runs to the right end of the bottom
                // axis, X 860.
                point.X = EndXaxis.X;
                point.Y = EndPoint2.Y;
                EndPoint3 = point;

                // In this form StartPoint2 equals EndPoint1, so the Y2 and Y3 guide lines
                // coincide.
                pointX.X = EndPoint1.X;
                pointX.Y = bezierPointPercent + 20;
                StartY2Axis = pointX;
                pointX.Y = 10;
                EndY2Axis = pointX;

                pointX.X = StartPoint2.X;
                pointX.Y = bezierPointPercent + 20;
                StartY3Axis = pointX;
                pointX.Y = 10;
                EndY3Axis = pointX;

                pointX.X = EndPoint2.X;
                pointX.Y = bezierPointPercent + 20;
                StartY4Axis = pointX;
                pointX.Y = 10;
                EndY4Axis = pointX;

                pointX.X = 60;
                pointX.Y = EndPoint1.Y;
                StartX3Axis = pointX;
                pointX.X = pointX.X + 800;
                EndX3Axis = pointX;
                point0.X = 20;
                point0.Y = EndPoint1.Y - 10;
                Ref2TextPos = point0;
                // The joint always sits at half the range, for example "25.0" for a range of 50.
                string ref2Label = (speedRange / 2).ToString("F1");
                Ref2Text = ref2Label;

                //Tick lines
                pointX.X = 0;
                pointX.Y = 0;
                StartX4Axis = pointX;
                EndX4Axis = pointX;
                point0.X = 0;
                point0.Y = 0;
                Ref3TextPos = point0;
                string ref3Label = "";
                Ref3Text = ref3Label;
              
            }
        }

        /// <summary>
        /// Divides the rate base to give rateAccel for the first rounded part in every mode except
        /// 1. Larger values make rateAccel smaller and Srt larger, which pushes the layout toward
        /// the triangle form.
        /// </summary>
        public double MaxRateChangeDecel
        {
            get
            {
                return ((double)(GetValue(MaxRateChangeDecelProperty)));
            }
            set
            {
                SetValue(MaxRateChangeDecelProperty, value);
            }
        }

        #region StartPoint_EndPoint_Dependancy_Properties
        /// <summary>
        /// After UpdateSrampCanvas this is (55, 20) in every mode.
        /// </summary>
        public Point StartPoint0
        {
            get
            {
                return ((Point)(GetValue(StartPoint0Property)));
            }
            set
            {
                SetValue(StartPoint0Property, value);
            }
        }


        /// <summary>
        /// After UpdateSrampCanvas this is (60, 20) in every mode: the origin X at the full-range
        /// level, where both layouts begin the first rounded part.
        /// </summary>
        public Point StartPoint1
        {
            get
            {
                return ((Point)(GetValue(StartPoint1Property)));
            }
            set
            {
                SetValue(StartPoint1Property, value);
            }
        }


        /// <summary>
        /// In the triangle form this is also StartPoint2, the joint of the two halves, at half the
        /// range.
        /// </summary>
        public Point EndPoint1
        {
            get
            {
                return ((Point)(GetValue(EndPoint1Property)));
            }
            set
            {
                SetValue(EndPoint1Property, value);
            }
        }


        /// <summary>
        /// Its Y always equals StartPoint1.Y, and its X lies halfway between StartPoint1.X and
        /// EndPoint1.X.
        /// </summary>
        public Point BezierPoint1
        {
            get
            {
                return ((Point)(GetValue(BezierPoint1Property)));
            }
            set
            {
                SetValue(BezierPoint1Property, value);
            }
        }


        public Point StartPoint2
        {
            get
            {
                return ((Point)(GetValue(StartPoint2Property)));
            }
            set
            {
                SetValue(StartPoint2Property, value);
            }
        }


        /// <summary>
        /// Always on the bottom axis, at Y = height + 20, in both layouts.
        /// </summary>
        public Point EndPoint2
        {
            get
            {
                return ((Point)(GetValue(EndPoint2Property)));
            }
            set
            {
                SetValue(EndPoint2Property, value);
            }
        }


        /// <summary>
        /// Its Y always equals EndPoint2.Y, and its X lies halfway between StartPoint2.X and
        /// EndPoint2.X.
        /// </summary>
        public Point BezierPoint2
        {
            get
            {
                return ((Point)(GetValue(BezierPoint2Property)));
            }
            set
            {
                SetValue(BezierPoint2Property, value);
            }
        }


        /// <summary>
        /// Level with EndPoint2. Its X is EndPoint2.X + 80 in the trapezoid layout and 860 in the
        /// triangle form.
        /// </summary>
        public Point EndPoint3
        {
            get
            {
                return ((Point)(GetValue(EndPoint3Property)));
            }
            set
            {
                SetValue(EndPoint3Property, value);
            }
        }

        #endregion


        #endregion
    }
}
