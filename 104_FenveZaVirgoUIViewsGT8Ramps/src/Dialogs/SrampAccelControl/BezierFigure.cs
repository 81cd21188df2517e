/*
 * Computes pixel coordinates and label strings for a chart of an S-shaped acceleration ramp and
 * exposes them as WPF dependency properties that a control template can bind lines, text and curve
 * segments to. Callers first set the input properties (MaxReference, MinReference, RampRate,
 * MaxRateChangeAccel, SrampPercentage) and then call UpdateSrampCanvas. That method derives the
 * ramp timings, picks a Y scale from the reference range and an X scale from the total ramp time,
 * and then writes the axes, ticks, reference lines, labels and curve points in one pass. None of
 * the registrations has a change callback, so the chart reflects the inputs only as of the last
 * UpdateSrampCanvas call. The layout assumes a fixed canvas in which time runs from x 60 to x 860
 * as ten 80-pixel grid units, and values run from a baseline at y = scaleHeightTemp + 20 up to y
 * 20 for the full reference range.
 */
using System.Windows.Controls;
using System.Windows;
using System;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.Dialogs.SrampAccelControl
{
    /// <summary>
    /// Represents a figure defined by a start point, end point and 
    /// a bezier control point (the point lies on the Bezier curve).
    /// </summary>
    public class BezierFigure : Control
    {
        #region dependency properties

		/// <summary>
        /// Declares the SrampPercentage dependency property 
        /// and hooks-up the same backing property.
        /// </summary>
		public static readonly DependencyProperty SrampPercentageProperty = DependencyProperty.Register
		(
    	    "SrampPercentage", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0)   
        );

        /// <summary>
        /// Mode of the start section of the ramp
        /// </summary>
		public string SrampMode { get; set; }

        /// <summary>
        /// Percentage of the S ramp.
        /// This is a dependency property.
        /// </summary>
        public double SrampPercentage
        {
            // UpdateSrampCanvas uses this in two ways. In srampMode 1 it is a percentage of
            // flatPathLength. In modes other than 0 and 1 it divides baseFrequency to give
            // scaleHeight, so there it acts as a divisor rather than as a percentage.
            get { return (double)GetValue(SrampPercentageProperty); }
            // XAML and bindings write dependency properties through SetValue directly and bypass
            // this wrapper, so logic added to any setter in this class would not run for them.
            set { SetValue(SrampPercentageProperty, value); }
        }

		/// <summary>
        /// Declares the StartXaxis  dependency property 
        /// and hooks-up the same backing property.
        /// </summary>
		public static readonly DependencyProperty StartXaxisProperty = DependencyProperty.Register
		(
    	    "StartXaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        /// <summary>
        /// Left end of the horizontal axis, at (20, baseline). UpdateSrampCanvas reads its Y back
        /// as the baseline for the tick marks and the unit label, so it has to be assigned before
        /// those are laid out.
        /// </summary>
        public Point StartXaxis
        {
            get { return (Point)GetValue(StartXaxisProperty); }
            set { SetValue(StartXaxisProperty, value); }
        }

        /// <summary>
		/// Declares the EndXaxis dependency property 
        /// and hooks-up the same backing property.
        /// </summary>
		public static readonly DependencyProperty EndXaxisProperty = DependencyProperty.Register
		(
    	    "EndXaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        /// <summary>
        /// Right end of the horizontal axis, 840 pixels right of StartXaxis at x 860. In the
        /// no-curve layout its X is read back so that the final flat segment ends at the right edge
        /// of the axis.
        /// </summary>
        public Point EndXaxis
        {
            get { return (Point)GetValue(EndXaxisProperty); }
            set { SetValue(EndXaxisProperty, value); }
        }

		///<summary>
        /// Declares the StartYaxis  dependency property 
        /// and hooks-up the same backing property.
        /// </summary>
		public static readonly DependencyProperty StartYaxisProperty = DependencyProperty.Register
		(
    	    "StartYaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        /// <summary>
        /// The vertical axis runs at x 60 from the baseline up to y 10, which is 10 pixels above
        /// the top reference line at y 20.
        /// </summary>
        public Point StartYaxis
        {
            get { return (Point)GetValue(StartYaxisProperty); }
            set { SetValue(StartYaxisProperty, value); }
        }

		/// <summary>
        /// Declares the EndYaxis dependency property 
        /// and hooks-up the same backing property.
        /// </summary>
		public static readonly DependencyProperty EndYaxisProperty = DependencyProperty.Register
		(
    	    "EndYaxis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndYaxis
        {
            get { return (Point)GetValue(EndYaxisProperty); }
            set { SetValue(EndYaxisProperty, value); }
        }

        /// <summary>
        /// The Y2, Y3 and Y4 pairs are vertical indicator lines from the baseline up to y 10. They
        /// are placed at EndPoint1.X, StartPoint2.X and EndPoint2.X, so they mark where each curve
        /// section starts or ends in time.
        /// </summary>
        public static readonly DependencyProperty StartY2AxisProperty = DependencyProperty.Register
		(
    	    "StartY2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point StartY2Axis
        {
            get { return (Point)GetValue(StartY2AxisProperty); }
            set { SetValue(StartY2AxisProperty, value); }
        }

		public static readonly DependencyProperty EndY2AxisProperty = DependencyProperty.Register
		(
    	    "EndY2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndY2Axis
        {
            get { return (Point)GetValue(EndY2AxisProperty); }
            set { SetValue(EndY2AxisProperty, value); }
        }

        public static readonly DependencyProperty StartY3AxisProperty = DependencyProperty.Register
		(
    	    "StartY3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point StartY3Axis
        {
            get { return (Point)GetValue(StartY3AxisProperty); }
            set { SetValue(StartY3AxisProperty, value); }
        }

		public static readonly DependencyProperty EndY3AxisProperty = DependencyProperty.Register
		(
    	    "EndY3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndY3Axis
        {
            get { return (Point)GetValue(EndY3AxisProperty); }
            set { SetValue(EndY3AxisProperty, value); }
        }

        public static readonly DependencyProperty StartY4AxisProperty = DependencyProperty.Register
		(
    	    "StartY4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point StartY4Axis
        {
            get { return (Point)GetValue(StartY4AxisProperty); }
            set { SetValue(StartY4AxisProperty, value); }
        }

		public static readonly DependencyProperty EndY4AxisProperty = DependencyProperty.Register
		(
    	    "EndY4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndY4Axis
        {
            get { return (Point)GetValue(EndY4AxisProperty); }
            set { SetValue(EndY4AxisProperty, value); }
        }

        /// <summary>
        /// The X2, X3 and X4 pairs are horizontal reference lines from x 60 to x 860. They are
        /// drawn at the full-range height (y 20), at the height of EndPoint1 and at the height of
        /// StartPoint2.
        /// </summary>
        public static readonly DependencyProperty StartX2AxisProperty = DependencyProperty.Register
		(
    	    "StartX2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point StartX2Axis
        {
            get { return (Point)GetValue(StartX2AxisProperty); }
            set { SetValue(StartX2AxisProperty, value); }
        }

		public static readonly DependencyProperty EndX2AxisProperty = DependencyProperty.Register
		(
    	    "EndX2Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndX2Axis
        {
            get { return (Point)GetValue(EndX2AxisProperty); }
            set { SetValue(EndX2AxisProperty, value); }
        }

        public static readonly DependencyProperty StartX3AxisProperty = DependencyProperty.Register
		(
    	    "StartX3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point StartX3Axis
        {
            get { return (Point)GetValue(StartX3AxisProperty); }
            set { SetValue(StartX3AxisProperty, value); }
        }

		public static readonly DependencyProperty EndX3AxisProperty = DependencyProperty.Register
		(
    	    "EndX3Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndX3Axis
        {
            get { return (Point)GetValue(EndX3AxisProperty); }
            set { SetValue(EndX3AxisProperty, value); }
        }

        public static readonly DependencyProperty StartX4AxisProperty = DependencyProperty.Register
		(
    	    "StartX4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point StartX4Axis
        {
            get { return (Point)GetValue(StartX4AxisProperty); }
            set { SetValue(StartX4AxisProperty, value); }
        }

		public static readonly DependencyProperty EndX4AxisProperty = DependencyProperty.Register
		(
    	    "EndX4Axis", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndX4Axis
        {
            get { return (Point)GetValue(EndX4AxisProperty); }
            set { SetValue(EndX4AxisProperty, value); }
        }

        /// <summary>
        /// Label anchors sit at x 20, left of the vertical axis. Ref0 is the unit label placed 20
        /// pixels above the baseline. Ref1 to Ref3 sit 10 pixels above the lines X2, X3 and X4, and
        /// their texts give the values those lines stand for.
        /// </summary>
        public static readonly DependencyProperty Ref0TextPosProperty = DependencyProperty.Register
		(
    	    "Ref0TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Ref0TextPos
        {
            get { return (Point)GetValue(Ref0TextPosProperty); }
            set { SetValue(Ref0TextPosProperty, value); }
        }

        /// <summary>
        /// This is registered without metadata, so its default is null until UpdateSrampCanvas
        /// assigns it. The same holds for the other Ref and Tick text properties and for the three
        /// unit-string properties.
        /// </summary>
        public static readonly DependencyProperty Ref0TextProperty = DependencyProperty.Register
		(
    	    "Ref0Text", typeof(string), typeof(BezierFigure)
        );

        public string Ref0Text
        {
            get { return (string)GetValue(Ref0TextProperty); }
            set { SetValue(Ref0TextProperty, value); }
        }

        public static readonly DependencyProperty Ref1TextPosProperty = DependencyProperty.Register
		(
    	    "Ref1TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Ref1TextPos
        {
            get { return (Point)GetValue(Ref1TextPosProperty); }
            set { SetValue(Ref1TextPosProperty, value); }
        }

        public static readonly DependencyProperty Ref1TextProperty = DependencyProperty.Register
		(
    	    "Ref1Text", typeof(string), typeof(BezierFigure)
        );

        public string Ref1Text
        {
            get { return (string)GetValue(Ref1TextProperty); }
            set { SetValue(Ref1TextProperty, value); }
        }

        public static readonly DependencyProperty Ref2TextPosProperty = DependencyProperty.Register
		(
    	    "Ref2TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Ref2TextPos
        {
            get { return (Point)GetValue(Ref2TextPosProperty); }
            set { SetValue(Ref2TextPosProperty, value); }
        }

        public static readonly DependencyProperty Ref2TextProperty = DependencyProperty.Register
		(
    	    "Ref2Text", typeof(string), typeof(BezierFigure)
        );

        public string Ref2Text
        {
            get { return (string)GetValue(Ref2TextProperty); }
            set { SetValue(Ref2TextProperty, value); }
        }

        public static readonly DependencyProperty Ref3TextPosProperty = DependencyProperty.Register
		(
    	    "Ref3TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Ref3TextPos
        {
            get { return (Point)GetValue(Ref3TextPosProperty); }
            set { SetValue(Ref3TextPosProperty, value); }
        }

        public static readonly DependencyProperty Ref3TextProperty = DependencyProperty.Register
		(
    	    "Ref3Text", typeof(string), typeof(BezierFigure)
        );

        public string Ref3Text
        {
            get { return (string)GetValue(Ref3TextProperty); }
            set { SetValue(Ref3TextProperty, value); }
        }
        
		/// <summary>
		/// Anchor for the text under the origin of the time axis, at (55, baseline + 10). No text
		/// property is paired with it, so the template supplies that content.
		/// </summary>
		public static readonly DependencyProperty Tick0TextPosProperty = DependencyProperty.Register
		(
    	    "Tick0TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick0TextPos
        {
            get { return (Point)GetValue(Tick0TextPosProperty); }
            set { SetValue(Tick0TextPosProperty, value); }
        }

        /// <summary>
        /// There are ten tick groups, each with a Start, an End, a Text and a TextPos. Their X
        /// positions run from 140 to 860 in steps of 80, one grid unit each, so tick n marks n
        /// times scaleWidth on the time axis.
        /// </summary>
        public static readonly DependencyProperty Tick1StartProperty = DependencyProperty.Register
		(
    	    "Tick1Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick1Start
        {
            get { return (Point)GetValue(Tick1StartProperty); }
            set { SetValue(Tick1StartProperty, value); }
        }

		public static readonly DependencyProperty Tick1EndProperty = DependencyProperty.Register
		(
    	    "Tick1End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick1End
        {
            get { return (Point)GetValue(Tick1EndProperty); }
            set { SetValue(Tick1EndProperty, value); }
        }

        public static readonly DependencyProperty Tick1TextProperty = DependencyProperty.Register
		(
    	    "Tick1Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick1Text
        {
            get { return (string)GetValue(Tick1TextProperty); }
            set { SetValue(Tick1TextProperty, value); }
        }

        public static readonly DependencyProperty Tick1TextPosProperty = DependencyProperty.Register
		(
    	    "Tick1TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick1TextPos
        {
            get { return (Point)GetValue(Tick1TextPosProperty); }
            set { SetValue(Tick1TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick2StartProperty = DependencyProperty.Register
		(
    	    "Tick2Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick2Start
        {
            get { return (Point)GetValue(Tick2StartProperty); }
            set { SetValue(Tick2StartProperty, value); }
        }

		public static readonly DependencyProperty Tick2EndProperty = DependencyProperty.Register
		(
    	    "Tick2End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick2End
        {
            get { return (Point)GetValue(Tick2EndProperty); }
            set { SetValue(Tick2EndProperty, value); }
        }

        public static readonly DependencyProperty Tick2TextProperty = DependencyProperty.Register
		(
    	    "Tick2Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick2Text
        {
            get { return (string)GetValue(Tick2TextProperty); }
            set { SetValue(Tick2TextProperty, value); }
        }

        public static readonly DependencyProperty Tick2TextPosProperty = DependencyProperty.Register
		(
    	    "Tick2TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick2TextPos
        {
            get { return (Point)GetValue(Tick2TextPosProperty); }
            set { SetValue(Tick2TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick3StartProperty = DependencyProperty.Register
		(
    	    "Tick3Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick3Start
        {
            get { return (Point)GetValue(Tick3StartProperty); }
            set { SetValue(Tick3StartProperty, value); }
        }

		public static readonly DependencyProperty Tick3EndProperty = DependencyProperty.Register
		(
    	    "Tick3End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick3End
        {
            get { return (Point)GetValue(Tick3EndProperty); }
            set { SetValue(Tick3EndProperty, value); }
        }

        public static readonly DependencyProperty Tick3TextProperty = DependencyProperty.Register
		(
    	    "Tick3Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick3Text
        {
            get { return (string)GetValue(Tick3TextProperty); }
            set { SetValue(Tick3TextProperty, value); }
        }

        public static readonly DependencyProperty Tick3TextPosProperty = DependencyProperty.Register
		(
    	    "Tick3TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick3TextPos
        {
            get { return (Point)GetValue(Tick3TextPosProperty); }
            set { SetValue(Tick3TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick4StartProperty = DependencyProperty.Register
		(
    	    "Tick4Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick4Start
        {
            get { return (Point)GetValue(Tick4StartProperty); }
            set { SetValue(Tick4StartProperty, value); }
        }

		public static readonly DependencyProperty Tick4EndProperty = DependencyProperty.Register
		(
    	    "Tick4End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick4End
        {
            get { return (Point)GetValue(Tick4EndProperty); }
            set { SetValue(Tick4EndProperty, value); }
        }

        public static readonly DependencyProperty Tick4TextProperty = DependencyProperty.Register
		(
    	    "Tick4Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick4Text
        {
            get { return (string)GetValue(Tick4TextProperty); }
            set { SetValue(Tick4TextProperty, value); }
        }

        public static readonly DependencyProperty Tick4TextPosProperty = DependencyProperty.Register
		(
    	    "Tick4TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick4TextPos
        {
            get { return (Point)GetValue(Tick4TextPosProperty); }
            set { SetValue(Tick4TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick5StartProperty = DependencyProperty.Register
		(
    	    "Tick5Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick5Start
        {
            get { return (Point)GetValue(Tick5StartProperty); }
            set { SetValue(Tick5StartProperty, value); }
        }

		public static readonly DependencyProperty Tick5EndProperty = DependencyProperty.Register
		(
    	    "Tick5End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick5End
        {
            get { return (Point)GetValue(Tick5EndProperty); }
            set { SetValue(Tick5EndProperty, value); }
        }

        public static readonly DependencyProperty Tick5TextProperty = DependencyProperty.Register
		(
    	    "Tick5Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick5Text
        {
            get { return (string)GetValue(Tick5TextProperty); }
            set { SetValue(Tick5TextProperty, value); }
        }

        public static readonly DependencyProperty Tick5TextPosProperty = DependencyProperty.Register
		(
    	    "Tick5TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick5TextPos
        {
            get { return (Point)GetValue(Tick5TextPosProperty); }
            set { SetValue(Tick5TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick6StartProperty = DependencyProperty.Register
		(
    	    "Tick6Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick6Start
        {
            get { return (Point)GetValue(Tick6StartProperty); }
            set { SetValue(Tick6StartProperty, value); }
        }

		public static readonly DependencyProperty Tick6EndProperty = DependencyProperty.Register
		(
    	    "Tick6End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick6End
        {
            get { return (Point)GetValue(Tick6EndProperty); }
            set { SetValue(Tick6EndProperty, value); }
        }

        public static readonly DependencyProperty Tick6TextProperty = DependencyProperty.Register
		(
    	    "Tick6Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick6Text
        {
            get { return (string)GetValue(Tick6TextProperty); }
            set { SetValue(Tick6TextProperty, value); }
        }

        public static readonly DependencyProperty Tick6TextPosProperty = DependencyProperty.Register
		(
    	    "Tick6TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick6TextPos
        {
            get { return (Point)GetValue(Tick6TextPosProperty); }
            set { SetValue(Tick6TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick7StartProperty = DependencyProperty.Register
		(
    	    "Tick7Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick7Start
        {
            get { return (Point)GetValue(Tick7StartProperty); }
            set { SetValue(Tick7StartProperty, value); }
        }

		public static readonly DependencyProperty Tick7EndProperty = DependencyProperty.Register
		(
    	    "Tick7End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick7End
        {
            get { return (Point)GetValue(Tick7EndProperty); }
            set { SetValue(Tick7EndProperty, value); }
        }

        public static readonly DependencyProperty Tick7TextProperty = DependencyProperty.Register
		(
    	    "Tick7Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick7Text
        {
            get { return (string)GetValue(Tick7TextProperty); }
            set { SetValue(Tick7TextProperty, value); }
        }

        public static readonly DependencyProperty Tick7TextPosProperty = DependencyProperty.Register
		(
    	    "Tick7TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick7TextPos
        {
            get { return (Point)GetValue(Tick7TextPosProperty); }
            set { SetValue(Tick7TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick8StartProperty = DependencyProperty.Register
		(
    	    "Tick8Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick8Start
        {
            get { return (Point)GetValue(Tick8StartProperty); }
            set { SetValue(Tick8StartProperty, value); }
        }

		public static readonly DependencyProperty Tick8EndProperty = DependencyProperty.Register
		(
    	    "Tick8End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick8End
        {
            get { return (Point)GetValue(Tick8EndProperty); }
            set { SetValue(Tick8EndProperty, value); }
        }

        public static readonly DependencyProperty Tick8TextProperty = DependencyProperty.Register
		(
    	    "Tick8Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick8Text
        {
            get { return (string)GetValue(Tick8TextProperty); }
            set { SetValue(Tick8TextProperty, value); }
        }

        public static readonly DependencyProperty Tick8TextPosProperty = DependencyProperty.Register
		(
    	    "Tick8TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick8TextPos
        {
            get { return (Point)GetValue(Tick8TextPosProperty); }
            set { SetValue(Tick8TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick9StartProperty = DependencyProperty.Register
		(
    	    "Tick9Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick9Start
        {
            get { return (Point)GetValue(Tick9StartProperty); }
            set { SetValue(Tick9StartProperty, value); }
        }

		public static readonly DependencyProperty Tick9EndProperty = DependencyProperty.Register
		(
    	    "Tick9End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick9End
        {
            get { return (Point)GetValue(Tick9EndProperty); }
            set { SetValue(Tick9EndProperty, value); }
        }

        public static readonly DependencyProperty Tick9TextProperty = DependencyProperty.Register
		(
    	    "Tick9Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick9Text
        {
            get { return (string)GetValue(Tick9TextProperty); }
            set { SetValue(Tick9TextProperty, value); }
        }

        public static readonly DependencyProperty Tick9TextPosProperty = DependencyProperty.Register
		(
    	    "Tick9TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick9TextPos
        {
            get { return (Point)GetValue(Tick9TextPosProperty); }
            set { SetValue(Tick9TextPosProperty, value); }
        }

        public static readonly DependencyProperty Tick10StartProperty = DependencyProperty.Register
		(
    	    "Tick10Start", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick10Start
        {
            get { return (Point)GetValue(Tick10StartProperty); }
            set { SetValue(Tick10StartProperty, value); }
        }

		public static readonly DependencyProperty Tick10EndProperty = DependencyProperty.Register
		(
    	    "Tick10End", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick10End
        {
            get { return (Point)GetValue(Tick10EndProperty); }
            set { SetValue(Tick10EndProperty, value); }
        }

        public static readonly DependencyProperty Tick10TextProperty = DependencyProperty.Register
		(
    	    "Tick10Text", typeof(string), typeof(BezierFigure)
        );

        public string Tick10Text
        {
            get { return (string)GetValue(Tick10TextProperty); }
            set { SetValue(Tick10TextProperty, value); }
        }

        public static readonly DependencyProperty Tick10TextPosProperty = DependencyProperty.Register
		(
    	    "Tick10TextPos", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point Tick10TextPos
        {
            get { return (Point)GetValue(Tick10TextPosProperty); }
            set { SetValue(Tick10TextPosProperty, value); }
        }

        /// <summary>
        /// Upper end of the reference range; refRange is MaxReference minus MinReference. When
        /// UpdateSrampCanvas gets a rateUnits greater than 0, this value also replaces the fixed
        /// 100 or 1000 as baseFrequency.
        /// </summary>
        public double MaxReference
        {
            get { return (double)GetValue(MaxReferenceProperty); }
            set { SetValue(MaxReferenceProperty, value); }
        }
        public static readonly DependencyProperty MaxReferenceProperty = DependencyProperty.Register(
            "MaxReference", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));

        public string RefUnits
        {
            get { return (string)GetValue(RefUnitsProperty); }
            set { SetValue(RefUnitsProperty, value); }
        }
        public static readonly DependencyProperty RefUnitsProperty = DependencyProperty.Register(
            "RefUnits", typeof(string), typeof(BezierFigure));

        public string RateUnits
        {
            get { return (string)GetValue(RateUnitsProperty); }
            set { SetValue(RateUnitsProperty, value); }
        }
        public static readonly DependencyProperty RateUnitsProperty = DependencyProperty.Register(
            "RateUnits", typeof(string), typeof(BezierFigure));

        public string RateChangeUnits
        {
            get { return (string)GetValue(RateChangeUnitsProperty); }
            set { SetValue(RateChangeUnitsProperty, value); }
        }
        public static readonly DependencyProperty RateChangeUnitsProperty = DependencyProperty.Register(
            "RateChangeUnits", typeof(string), typeof(BezierFigure));

        /// <summary>
        /// If this is greater than or equal to MaxReference, refRange is zero or negative.
        /// UpdateSrampCanvas then keeps majorTicks at 10.
        /// </summary>
        public double MinReference
        {
            get { return (double)GetValue(MinReferenceProperty); }
            set { SetValue(MinReferenceProperty, value); }
        }
        public static readonly DependencyProperty MinReferenceProperty = DependencyProperty.Register(
            "MinReference", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));

        /// <summary>
        /// Divides baseFrequency to give accelTime1seg. For example, a baseFrequency of 100 and a
        /// RampRate of 20 give 5.
        /// </summary>
        public double RampRate
        {
            get { return (double)GetValue(RampRateProperty); }
            set { SetValue(RampRateProperty, value); }
        }
        public static readonly DependencyProperty RampRateProperty = DependencyProperty.Register(
            "RampRate", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));

        /// <summary>
        /// Divides baseFrequency to give accelRate2seg in every srampMode except 1, where it is not
        /// read.
        /// </summary>
        public double MaxRateChangeAccel
        {
            get { return (double)GetValue(MaxRateChangeAccelProperty); }
            set { SetValue(MaxRateChangeAccelProperty, value); }
        }
        public static readonly DependencyProperty MaxRateChangeAccelProperty = DependencyProperty.Register(
            "MaxRateChangeAccel", typeof(double), typeof(BezierFigure), new FrameworkPropertyMetadata((double)0));

        /// <summary>
        /// The curve is laid out from StartPoint0 flat to StartPoint1, then as an arc to EndPoint1
        /// shaped by BezierPoint1, then to StartPoint2, then as a second arc to EndPoint2 shaped by
        /// BezierPoint2, and finally flat to EndPoint3. Both Bezier points sit halfway across their
        /// arc in X, at the arc's starting height for the first arc and its ending height for the
        /// second.
        /// </summary>
        public static readonly DependencyProperty BezierPoint1Property = DependencyProperty.Register
		(
    	    "BezierPoint1", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point BezierPoint1
        {
            get { return (Point)GetValue(BezierPoint1Property); }
            set { SetValue(BezierPoint1Property, value); }
        }
        
        /// <summary>
        /// Start of the second arc. In the curved layout it is placed at time flatPathLength. In
        /// the no-curve layout it equals EndPoint1, so the two arcs meet with no segment in
        /// between.
        /// </summary>
        public static readonly DependencyProperty StartPoint2Property = DependencyProperty.Register
		(
    	    "StartPoint2", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point StartPoint2
        {
            get { return (Point)GetValue(StartPoint2Property); }
            set { SetValue(StartPoint2Property, value); }
        }
        
        public static readonly DependencyProperty EndPoint2Property = DependencyProperty.Register
		(
    	    "EndPoint2", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point EndPoint2
        {
            get { return (Point)GetValue(EndPoint2Property); }
            set { SetValue(EndPoint2Property, value); }
        }
        
        public static readonly DependencyProperty BezierPoint2Property = DependencyProperty.Register
		(
    	    "BezierPoint2", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        public Point BezierPoint2
        {
            get { return (Point)GetValue(BezierPoint2Property); }
            set { SetValue(BezierPoint2Property, value); }
        }
        
        public static readonly DependencyProperty EndPoint3Property = DependencyProperty.Register
		(
    	    "EndPoint3", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        /// <summary>
        /// End of the closing flat segment at the top of the range. It lies one grid unit (80
        /// pixels) past EndPoint2 in the curved layout and at EndXaxis.X in the no-curve layout.
        /// </summary>
        public Point EndPoint3
        {
            get { return (Point)GetValue(EndPoint3Property); }
            set { SetValue(EndPoint3Property, value); }
        }


        #endregion


        #region public methods

        /// <summary>
        /// Recomputes every output point and label from the current input properties and the three
        /// arguments. srampMode 0 and 1 have their own formulas, and any other value, 2 included,
        /// takes the default formulas. driveMode 1 selects a base of 100 and the "Hz" label, and
        /// any other value selects 1000 and "rpm". A rateUnits above 0 makes MaxReference the base.
        /// Because it calls SetValue on a DependencyObject, it has to run on the thread that owns
        /// the control.
        /// </summary>
        public void UpdateSrampCanvas(Int32 srampMode, Int32 driveMode, Int32 rateUnits)
        {
            // Point is a struct, so each assignment of pt to a property stores its own copy. That
            // lets one variable be mutated and reused without moving points that were already
            // assigned.
            Point pt = new Point();
            Double flatPathLength, baseFrequency, scaleWidth, accelTime1seg, accelRate2seg, srampTime, scaleHeight;
            // These start at zero because some switch branches never assign them, while code after
            // the switch reads them. In mode 1, accelTime2seg stays 0, so the first arc ends at
            // baseline height.
            Double accelTime2seg = 0, rateChangeAccel2seg = 0, decelTime = 0, srampEndTime = 0;
            Int32 majorTicks;
            // Set when the reference range is too small to hold both arcs. It selects the
            // simplified layout in which the two arcs meet at half the range.
            Boolean noCurve = false;

            Double refRange = MaxReference - MinReference;
            // For example, with driveMode 1 and rateUnits 0, baseFrequency is 100.
            baseFrequency = (driveMode == 1) ? 100 : 1000; // The base frequency is 100% percent or 1000rpm
            // Any positive rateUnits overrides the drive-mode base. For example, MaxReference 1500
            // with RampRate 300 gives accelTime1seg 5.
            if (rateUnits > 0) { baseFrequency = MaxReference; }

            // For example, 100 / 20 = 5.
            accelTime1seg = baseFrequency / RampRate;
            // This equals refRange * RampRate / baseFrequency and is later converted to X like a
            // time. For example, refRange 100 with accelTime1seg 5 gives 20.
            flatPathLength = refRange / accelTime1seg;

            // Case 0 and the default case share the arc-height test. Case 1 only scales
            // flatPathLength and never sets noCurve.
            switch (srampMode)
            {
                case 0:
                    // For example, baseFrequency 100 with MaxRateChangeAccel 10 gives
                    // accelRate2seg 10. With accelTime1seg 5, accelTime2seg is 25 / 20 = 1.25.
                    accelRate2seg = baseFrequency / MaxRateChangeAccel;
                    accelTime2seg = accelTime1seg * accelTime1seg / (2.0 * accelRate2seg);
                    // The first arc rises by accelTime2seg and the second arc starts accelTime2seg
                    // below the top, so together they need 2 * accelTime2seg of the range. With
                    // the numbers above, 100 > 2.5, so srampTime = 5 / 10 = 0.5.
                    if (refRange > (2.0 * accelTime2seg))
                    {
                        srampTime = accelTime1seg / accelRate2seg;
                    }
                    else
                    {
                        // For example, refRange 2 gives flatPathLength 0.4, and with accelRate2seg
                        // 10, 2 * sqrt(0.2) - 0.4 is about 0.494. Since 2 is not above 2.5, the
                        // no-curve layout is used.
                        srampTime = 2.0 * Math.Sqrt(refRange / accelRate2seg) - flatPathLength;
                        noCurve = true;
                    }
                    break;

                case 1:
                    // For example, flatPathLength 20 and SrampPercentage 25 give srampTime 5.
                    // accelTime2seg stays 0.
                    srampTime = flatPathLength * SrampPercentage / 100.0;
                    break;

                default:
                    // Same first-arc values as case 0, plus a second-arc height and duration
                    // derived from SrampPercentage.
                    accelRate2seg = baseFrequency / MaxRateChangeAccel;
                    // This local scaleHeight is separate from the scaleHeightTemp used for pixels.
                    // For example, 100 / 20 = 5.
                    scaleHeight = baseFrequency / SrampPercentage;
                    accelTime2seg = accelTime1seg * accelTime1seg / (2.0 * accelRate2seg);
                    // For example, 25 / (2 * 5) = 2.5. It equals accelTime2seg only when
                    // scaleHeight equals accelRate2seg, which happens when SrampPercentage equals
                    // MaxRateChangeAccel.
                    rateChangeAccel2seg = accelTime1seg * accelTime1seg / (2.0 * scaleHeight);
                    // Only the first-arc height decides between the curved and no-curve layouts
                    // here, even though the second arc uses rateChangeAccel2seg.
                    if (refRange > (2.0 * accelTime2seg))
                    {
                        srampTime = accelTime1seg / accelRate2seg; // The time to accelerate over the first arc
                        // For example, 5 / 5 = 1, so srampEndTime = 20 + 1 = 21. The layout later
                        // subtracts decelTime again, which places the second arc at
                        // flatPathLength.
                        decelTime = accelTime1seg / scaleHeight;
                        srampEndTime = flatPathLength + decelTime;
                    }
                    else
                    {
                        srampTime = 2.0 * Math.Sqrt(refRange / accelRate2seg) - flatPathLength;
                        noCurve = true;
                    }
                    break;
            }

            //Calculations for scaling the Y (amplitude based) axis
            majorTicks = 10;
            // majorTicks sets how many reference units one 100-pixel step covers, and each band
            // includes its upper bound. For example, refRange 100 gives 20 and 50 gives 10. A
            // refRange of 50 or less, zero and negative included, keeps the initial 10.
            if (refRange > 50 && refRange <= 100)
            {
                majorTicks = 20;
            }
            else if (refRange > 100 && refRange <= 250)
            {
                majorTicks = 50;
            }
            else if (refRange > 250 && refRange <= 500)
            {
                majorTicks = 100;
            }
            else if (refRange > 500 && refRange <= 700)
            {
                majorTicks = 140;
            }
            else if (refRange > 700 && refRange <= 1000)
            {
                majorTicks = 250;
            }
            else if (refRange > 1000)
            {
                majorTicks = 500;
            }

            //scale the reference range to the grid height
            Double scaleHeightTemp = (refRange / majorTicks) * 100.0;

            //Calculations for scaling the X (time based) axis
            scaleWidth = 0.5; //grid unit = 0.5 seconds

            // For example, flatPathLength 20 plus twice srampTime 0.5 gives 21, which selects
            // scaleWidth 5, so the ten ticks cover 50 seconds. A time t later maps to x = t /
            // scaleWidth * 80 + 60.
            Double totalSrampTime = flatPathLength + (srampTime * 2);
            if (totalSrampTime > 5 && totalSrampTime <= 10)
            {
                scaleWidth = 1.0; //grid unit = 1 second
            }
            else if (totalSrampTime > 10 && totalSrampTime <= 50)
            {
                scaleWidth = 5.0; //grid unit = 5 seconds
            }
            else if (totalSrampTime > 50 && totalSrampTime <= 100)
            {
                scaleWidth = 10.0; //grid unit = 10 seconds
            }
            else if (totalSrampTime > 100) //otherwise set graph to max of 250 seconds wide
            {
                scaleWidth = 25.0; //grid unit = 25 seconds
            }


            //X-axis 
            pt.X = 20.0;
            // scaleHeightTemp is refRange / majorTicks * 100. For example, refRange 100 with
            // majorTicks 20 gives 500, so the baseline is at y 520. A value v maps to y =
            // scaleHeightTemp - v / majorTicks * 100 + 20, which puts 0 on the baseline and
            // refRange at y 20.
            pt.Y = scaleHeightTemp + 20.0;
            // Assigned before the tick and label code, which reads StartXaxis.Y back.
            StartXaxis = pt;
            pt.X += 840;
            EndXaxis = pt;


            //Y-axis
            pt.X = 60.0;
            pt.Y = scaleHeightTemp + 20.0;
            // The vertical axis starts on the baseline at x 60, which is the X of time zero.
            StartYaxis = pt;

            pt.Y = 10.0;
            EndYaxis = pt;


            //horizontal reference line + scale
            pt.X = 60.0;
            // The two scaled terms cancel, so this top reference line lands at y 20, the height of
            // the full refRange.
            pt.Y = scaleHeightTemp - ((refRange / majorTicks) * 100.0) + 20.0;
            StartX2Axis = pt;

            pt.X += 800;
            EndX2Axis = pt;

            pt.X = 20.0;
            // This lands 10 pixels above the top line, at y 10.
            pt.Y = scaleHeightTemp - ((refRange / majorTicks) * 100.0) + 20.0 - 10.0;
            Ref1TextPos = pt;

            // "F1" formats with one decimal in the current culture; for example, 100 becomes
            // "100.0".
            string xvalue = refRange.ToString("F1");

            Ref1Text = xvalue;
            
            pt.X = 20.0;
            // Reads the StartXaxis value assigned above and places the unit label 20 pixels above
            // the baseline.
            pt.Y = StartXaxis.Y - 20.0;
            Ref0TextPos = pt;

            // This follows driveMode only, even when rateUnits has replaced baseFrequency with
            // MaxReference.
            xvalue = (driveMode == 1) ? "Hz" : "rpm";

            Ref0Text = xvalue;
            


            //vertical ticks (current scale size = 10 grid units)
            pt.X = 140.0;
            // Each step moves X by one grid unit and flips Y by 10, so every tick covers the same
            // span from the baseline to 10 pixels below it. Odd ticks are drawn downward and even
            // ticks upward.
            pt.Y = StartXaxis.Y;
            Tick1Start = pt;

            pt.Y += 10.0;
            Tick1End = pt;

            pt.X += 80;
            Tick2Start = pt;

            pt.Y -= 10.0;
            Tick2End = pt;

            pt.X += 80;
            Tick3Start = pt;

            pt.Y += 10.0;
            Tick3End = pt;

            pt.X += 80;
            Tick4Start = pt;

            pt.Y -= 10.0;
            Tick4End = pt;

            pt.X += 80;
            Tick5Start = pt;

            pt.Y += 10.0;
            Tick5End = pt;

            pt.X += 80;
            Tick6Start = pt;

            pt.Y -= 10.0;
            Tick6End = pt;

            pt.X += 80;
            Tick7Start = pt;

            pt.Y += 10.0;
            Tick7End = pt;

            pt.X += 80;
            Tick8Start = pt;

            pt.Y -= 10.0;
            Tick8End = pt;

            pt.X += 80;
            Tick9Start = pt;

            pt.Y += 10.0;
            Tick9End = pt;

            pt.X += 80;
            Tick10Start = pt;

            pt.Y -= 10.0;
            Tick10End = pt;

            pt.X = 55.0;
            // Text positions below the axis reuse this Y, which is 10 pixels below the baseline.
            pt.Y = StartXaxis.Y + 10;
            Tick0TextPos = pt;

            //ticks text 
            pt.X = 130.0;
            // Each label is anchored 10 pixels left of its tick.
            Tick1TextPos = pt;

            // Label n reads n times scaleWidth. For example, scaleWidth 5 gives "5.0", "10.0" and
            // so on up to "50.0".
            xvalue = scaleWidth.ToString("F1");
            Tick1Text = xvalue;

            pt.X += 80;
            Tick2TextPos = pt;

            xvalue = (scaleWidth * 2).ToString("F1");
            Tick2Text = xvalue;

            pt.X += 80;
            Tick3TextPos = pt;

            xvalue = (scaleWidth * 3).ToString("F1");
            Tick3Text = xvalue;

            pt.X += 80;
            Tick4TextPos = pt;

            xvalue = (scaleWidth * 4).ToString("F1");
            Tick4Text = xvalue;

            pt.X += 80;
            Tick5TextPos = pt;

            xvalue = (scaleWidth * 5).ToString("F1");
            Tick5Text = xvalue;

            pt.X += 80;
            Tick6TextPos = pt;

            xvalue = (scaleWidth * 6).ToString("F1");
            Tick6Text = xvalue;

            pt.X += 80;
            Tick7TextPos = pt;

            xvalue = (scaleWidth * 7).ToString("F1");
            Tick7Text = xvalue;

            pt.X += 80;
            Tick8TextPos = pt;

            xvalue = (scaleWidth * 8).ToString("F1");
            Tick8Text = xvalue;

            pt.X += 80;
            Tick9TextPos = pt;

            xvalue = (scaleWidth * 9).ToString("F1");
            Tick9Text = xvalue;

            pt.X += 80;
            Tick10TextPos = pt;

            xvalue = (scaleWidth * 10).ToString("F1");
            Tick10Text = xvalue;



            //start of graph
            pt.X = 20.0;
            // The curve begins left of the vertical axis and runs flat along the baseline to
            // StartPoint1 at x 60, time zero.
            pt.Y = scaleHeightTemp + 20.0;
            StartPoint0 = pt;

            pt.X += 40.0;
            StartPoint1 = pt;

            // Curved layout: two arcs separated by a straight rise, each with its own indicator
            // and reference line.
            if (!noCurve)
            {
                //flat part of curve
                pt.X = ((srampTime / scaleWidth) * 80) + 60.0;
                // The first arc ends at time srampTime and height accelTime2seg. For example,
                // srampTime 0.5 with scaleWidth 5 gives x 68, and accelTime2seg 1.25 with
                // majorTicks 20 and scaleHeightTemp 500 gives y 513.75.
                pt.Y = scaleHeightTemp - ((accelTime2seg / majorTicks) * 100.0) + 20.0;
                EndPoint1 = pt;

                // The control point is halfway across in X (64 in the example) and on the
                // baseline, so the arc leaves StartPoint1 level.
                pt.X = ((srampTime / scaleWidth) * 40) + 60.0;
                pt.Y = StartPoint1.Y;
                BezierPoint1 = pt;
 
                // monotonic(part 2)
                if (srampMode != 2 || accelTime2seg == rateChangeAccel2seg)
                {
                    //monotonic transitional part 
                    pt.X = ((flatPathLength / scaleWidth) * 80) + 60.0;
                    // Mirrored second arc, used for any srampMode other than 2, or in mode 2 when
                    // both arc heights match. It starts at time flatPathLength, accelTime2seg
                    // below the top. For example, x = 20 / 5 * 80 + 60 = 380 and y = 500 - 98.75 /
                    // 20 * 100 + 20 = 26.25.
                    pt.Y = scaleHeightTemp - (((refRange - accelTime2seg) / majorTicks) * 100.0) + 20.0;
                    StartPoint2 = pt;

                    pt.X += (srampTime / scaleWidth) * 80;
                    // Kept because pt.X is overwritten for BezierPoint2 before EndPoint3 is
                    // placed. In the example, 380 + 8 = 388.
                    Double temp = pt.X;

                    pt.Y = scaleHeightTemp - ((refRange / majorTicks) * 100.0) + 20.0;
                    EndPoint2 = pt;

                    // Reads StartPoint2 back and places the control point halfway across at top
                    // height (384 in the example), so the arc arrives level.
                    pt.X = (srampTime / scaleWidth) * 40 + StartPoint2.X;
                    BezierPoint2 = pt;

                    //monotonic flat part
                    pt.X = temp + 80;
                    // One grid unit past EndPoint2, 468 in the example.
                    EndPoint3 = pt;
                }
                else
                {
                    //monotonic transitional part 
                    pt.X = (((srampEndTime - decelTime) / scaleWidth) * 80) + 60.0;
                    // Mode-2 second arc: srampEndTime minus decelTime is flatPathLength, and the
                    // height is rateChangeAccel2seg. For example, x 380 and y = 500 - 97.5 / 20 *
                    // 100 + 20 = 32.5.
                    pt.Y = scaleHeightTemp - (((refRange - rateChangeAccel2seg) / majorTicks) * 100.0) + 20.0;
                    StartPoint2 = pt;

                    // Width comes from decelTime instead of srampTime. For example, 1 / 5 * 80 =
                    // 16 gives 396.
                    pt.X += (decelTime / scaleWidth) * 80;
                    Double temp2 = pt.X;

                    pt.Y = scaleHeightTemp - ((refRange / majorTicks) * 100.0) + 20.0;
                    EndPoint2 = pt;

                    pt.X = (decelTime / scaleWidth) * 40 + StartPoint2.X;
                    // Halfway across at top height, 388 in the example. EndPoint3 then lands 80
                    // pixels further, at 476.
                    BezierPoint2 = pt;

                    //monotonic flat part
                    pt.X = temp2 + 80;
                    EndPoint3 = pt;
                }




                //first vertical access ticks
                pt.X = EndPoint1.X;
                // Reads EndPoint1 back, so it depends on the arc points being assigned above.
                pt.Y = scaleHeightTemp + 20.0;
                StartY2Axis = pt;

                pt.Y = 10.0;
                EndY2Axis = pt;


                //flat part vertical indicator
                pt.X = StartPoint2.X;
                pt.Y = scaleHeightTemp + 20.0;
                StartY3Axis = pt;

                pt.Y = 10.0;
                EndY3Axis = pt;


                //monotonic part vertical indicator
                pt.X = EndPoint2.X;
                pt.Y = scaleHeightTemp + 20.0;
                StartY4Axis = pt;

                pt.Y = 10.0;
                EndY4Axis = pt;




                //minor flat part horizontal line
                pt.X = 60.0;
                // Marks the height reached by the first arc.
                pt.Y = EndPoint1.Y;
                StartX3Axis = pt;

                pt.X += 800;
                EndX3Axis = pt;



                pt.X = 20.0;
                pt.Y = EndPoint1.Y - 10.0;
                Ref2TextPos = pt;

                // This shows accelTime2seg in every mode, so in mode 1 it reads "0.0" and its line
                // lies on the baseline.
                xvalue = accelTime2seg.ToString("F1");

                Ref2Text = xvalue;



                //major flat part horizontal line
                pt.X = 60.0;
                // Marks the height where the second arc starts.
                pt.Y = StartPoint2.Y;
                StartX4Axis = pt;

                pt.X += 800;
                EndX4Axis = pt;

                pt.X = 20.0;
                pt.Y = StartPoint2.Y - 10.0;
                Ref3TextPos = pt;

                // Mode 2 shows rateChangeAccel2seg. That still matches StartPoint2 when mode 2
                // took the mirrored layout, because that layout is chosen only when the two values
                // are equal.
                xvalue = (srampMode != 2) ? (refRange - accelTime2seg).ToString("F1") : (refRange - rateChangeAccel2seg).ToString("F1");

                Ref3Text = xvalue;
            }
            else
            {
                //flat part of curve
                pt.X = ((srampTime / scaleWidth) * 80) / 2 + 60.0;
                // This works out to scaleHeightTemp / 2 + 20, midway between the baseline and y
                // 20, at half of srampTime. For example, refRange 2 gives baseline 40 and y 30,
                // and srampTime 0.494 with scaleWidth 0.5 gives x about 99.5.
                pt.Y = (StartPoint1.Y + 20.0) / 2;
                EndPoint1 = pt;

                // Halfway between x 60 and EndPoint1.X (about 79.8) on the baseline, so the first
                // arc starts level.
                pt.X = StartPoint1.X + (EndPoint1.X - StartPoint1.X) / 2;
                pt.Y = StartPoint1.Y;
                BezierPoint1 = pt;

                // monotonic(part 2)
                //monotonic transitional part 
                StartPoint2 = EndPoint1;

                // The arcs meet at EndPoint1, since StartPoint2 is set equal to it. The second arc
                // ends at time srampTime at the top, about x 139.0 in the example.
                pt.X = ((srampTime / scaleWidth) * 80) + 60.0;
                pt.Y = 20.0;
                EndPoint2 = pt;

                // Halfway across (about 119.3) at top height, so the second arc ends level.
                pt.X = StartPoint2.X + (EndPoint2.X - StartPoint2.X) / 2;
                pt.Y = EndPoint2.Y;
                BezierPoint2 = pt;

                //we don't have a flat part
                pt.X = EndXaxis.X;
                // With no fixed length after the arc, the closing segment runs to the right end of
                // the axis.
                pt.Y = EndPoint2.Y;
                EndPoint3 = pt;

                //first vertical access ticks
                pt.X = EndPoint1.X;
                pt.Y = scaleHeightTemp + 20.0;
                // Y2 and Y3 coincide here because StartPoint2 equals EndPoint1.
                StartY2Axis = pt;

                pt.Y = 10.0;
                EndY2Axis = pt;

                //flat part vertical indicator
                pt.X = StartPoint2.X;
                pt.Y = scaleHeightTemp + 20.0;
                StartY3Axis = pt;

                pt.Y = 10.0;
                EndY3Axis = pt;

                //monotonic part vertical indicator
                pt.X = EndPoint2.X;
                pt.Y = scaleHeightTemp + 20.0;
                StartY4Axis = pt;

                pt.Y = 10.0;
                EndY4Axis = pt;

                //minor flat part horizontal line
                pt.X = 60.0;
                pt.Y = EndPoint1.Y;
                StartX3Axis = pt;

                pt.X += 800;
                EndX3Axis = pt;

                pt.X = 20.0;
                pt.Y = EndPoint1.Y - 10.0;
                Ref2TextPos = pt;

                // The meeting point is at half the range, so the label reads refRange / 2; for
                // example, "1.0".
                xvalue = (refRange / 2).ToString("F1");

                Ref2Text = xvalue;

                //major flat part horizontal line (Not using this)
                pt.X = 0;
                pt.Y = 0;
                // The second reference line and its label collapse to a zero-length line at the
                // origin with empty text.
                StartX4Axis = pt;

                EndX4Axis = pt;

                pt.X = 0;
                pt.Y = 0;
                Ref3TextPos = pt;

                xvalue = "";
                Ref3Text = xvalue;
            }

        }
        #endregion

        /// <summary>
        /// These wrappers sit above the fields they read. Static field initializers run in textual
        /// order before the static constructor body, and the wrappers run only on instances, so
        /// this order does not matter.
        /// </summary>
        public Point StartPoint0
        {
            get { return (Point)GetValue(StartPoint0Property); }
            set { SetValue(StartPoint0Property, value); }
        }

        public Point StartPoint1
        {
            get { return (Point)GetValue(StartPoint1Property); }
            set { SetValue(StartPoint1Property, value); }
        }

        public Point EndPoint1
        {
            get { return (Point)GetValue(EndPoint1Property); }
            set { SetValue(EndPoint1Property, value); }
        }

        /// <summary>
		/// Declares the StartPoint0 property
        /// and hooks-up the same backing property.
        /// </summary>
        public static readonly DependencyProperty StartPoint0Property = DependencyProperty.Register
		(
    	    "StartPoint0", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );


        /// <summary>
		/// Declares the StartPoint1 property
        /// and hooks-up the same backing property.
        /// </summary>
        public static readonly DependencyProperty StartPoint1Property = DependencyProperty.Register
		(
    	    "StartPoint1", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );
        
        /// <summary>
		/// Declares the EndPoint1 property
        /// and hooks-up the same backing property.
        /// </summary>
        public static readonly DependencyProperty EndPoint1Property = DependencyProperty.Register
		(
    	    "EndPoint1", typeof(Point), typeof(BezierFigure), new FrameworkPropertyMetadata(new Point())   
        );

        /// <summary>
        /// Announces that this style was defined in generic.xaml.
        /// </summary>
        static BezierFigure()
        {
            // Makes WPF look up the default style and template by the BezierFigure type rather
            // than by the base Control type. Without it, none of the bound lines or labels would
            // be drawn from a template of this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BezierFigure), new FrameworkPropertyMetadata(typeof(BezierFigure))); 
        }
    }


    
}
