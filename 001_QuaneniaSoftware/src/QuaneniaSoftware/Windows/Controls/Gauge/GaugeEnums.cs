// Enumerations of the Gauge assembly that the part's files use but that did not come with it; the members
// are the ones the files name.
namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>Where an element sits, or which way a shape points.</summary>
	public enum GaugePosition {
		Top,
		Left,
		Right,
		Bottom,
		Center,
		Inside,
		Outside,
		// Other names the geometry builders use for the four sides (see ArcIndicator, SectorIndicator).
		a = Top,
		b = Left,
		c = Right,
		d = Bottom
	}

	/// <summary>The sharpness of a pointed shape.</summary>
	internal enum ShapeSharpness {
		Sharp,
		Blunt,
		a = Sharp,
		b = Blunt
	}

	/// <summary>Where an element is placed relative to its scale bar.</summary>
	public enum ScalePlacement {
		Overlay,
		Inside,
		Outside
	}

	/// <summary>When the tick at an end of a scale is shown.</summary>
	public enum TickVisibility {
		Always,
		Never,
		OnInterval
	}

	/// <summary>The value from which tick intervals are counted.</summary>
	public enum IntervalOrigin {
		Minimum,
		Maximum,
		Zero
	}

	/// <summary>How an interval steps: <c>Auto</c> follows the tick set's IsLogarithmic.</summary>
	public enum IntervalType {
		Auto,
		Linear,
		Logarithmic
	}

	/// <summary>How a value is rounded before it is shown.</summary>
	public enum RoundMode {
		/// <summary>Not rounded.</summary>
		X,
		/// <summary>Rounded to 7 decimal places.</summary>
		Round7,
		/// <summary>Rounded to 15 significant digits.</summary>
		RoundSignificantDigits,
		/// <summary>Rounded to 7 decimal places, halves away from zero.</summary>
		TowardsInfinity
	}

	/// <summary>How text is turned around a circular scale.</summary>
	public enum TextOrientation {
		Normal,
		Rotated,
		RotatedAdjusted
	}

	/// <summary>The state of a LED.</summary>
	public enum LedState {
		Off,
		On,
		Blinking
	}

	/// <summary>The direction in which a circular pointer travels to a new value.</summary>
	public enum CircularPointerDirection {
		Normal,
		Clockwise,
		CounterClockwise,
		ShortestDistance
	}

	/// <summary>The value a pointer bar is drawn from.</summary>
	public enum PointerBarOrigin {
		Minimum,
		Maximum,
		Zero
	}

	/// <summary>The shape of a pointer cap.</summary>
	public enum PointerCapType {
		CircleConcave,
		CircleConvex,
		CircleFlat,
		CircleShiny,
		GearConcave,
		GearConvex,
		GearFlat,
		GearShiny,
		CustomGeometry,
		CustomImage
	}

	/// <summary>The shape of a pointer needle.</summary>
	public enum PointerNeedleType {
		Rectangle,
		RoundedRectangle,
		SwordBlunt,
		SwordSharp,
		Teardrop,
		TriangleBlunt,
		TriangleSharp,
		PivotRectangle,
		PivotRoundedRectangle,
		PivotSwordBlunt,
		PivotSwordSharp,
		PivotTeardrop,
		PivotTriangleBlunt,
		PivotTriangleSharp,
		Knob,
		CustomGeometry,
		CustomImage
	}

	/// <summary>The shape of a pointer marker.</summary>
	public enum PointerMarkerType {
		Circle,
		Diamond,
		DoubleCircleBar,
		DoubleRectangleBar,
		DoubleTriangleBar,
		Ellipse,
		Rectangle,
		RoundedRectangle,
		SwordBlunt,
		SwordSharp,
		TriangleBlunt,
		TriangleSharp,
		CustomGeometry,
		CustomImage
	}

	/// <summary>The shape of a tick mark.</summary>
	public enum TickMarkType {
		Diamond,
		Ellipse,
		Rectangle,
		RoundedRectangle,
		SwordBlunt,
		SwordSharp,
		TriangleBlunt,
		TriangleSharp,
		CustomGeometry,
		CustomImage
	}

	/// <summary>The background of a circular gauge.</summary>
	public enum CircularBackgroundType {
		None,
		Circular
	}

	/// <summary>The glass effect of a circular gauge.</summary>
	public enum CircularGlassType {
		None,
		Circular,
		CircularGear,
		Fan,
		Semicircular
	}

	/// <summary>The glass effect of a rectangular gauge.</summary>
	public enum RectangularGlassType {
		None,
		Rectangle,
		RoundedRectangle,
		RoundedSideRectangle,
		ClippedRectangle
	}

	/// <summary>The rim of a rectangular gauge.</summary>
	public enum RectangularRimType {
		None,
		ClippedRectangle,
		RectangleGradient,
		RoundedRectangleDarkerGradient,
		RoundedRectangleLightGradient,
		RoundedRectangleThinRim,
		RoundedSideThickRim,
		RoundedSideThinRim,
		CustomRimGeometry,
		CustomRimImage
	}

	/// <summary>The frame of a rectangular gauge.</summary>
	public enum RectangularFrameType {
		None,
		ClippedRectangle,
		RectangleGradient,
		RoundedRectangleDarkerGradient,
		RoundedRectangleLightGradient,
		RoundedRectangleThinRim,
		RoundedSideThickRim,
		RoundedSideThinRim
	}

	/// <summary>The background of a rectangular gauge.</summary>
	public enum RectangularBackgroundType {
		None,
		ClippedRectangle,
		RoundedRectangleDarkGradient,
		RoundedRectangleLightGradient,
		RoundedSide,
		CustomBackgroundGeometry,
		CustomBackgroundImage
	}

	/// <summary>The look of a toggle switch.</summary>
	public enum ToggleSwitchType {
		Circular,
		Flat
	}

	/// <summary>The shape of the dots of a dot-matrix label.</summary>
	public enum DotMatrixShapeType {
		Circle,
		Rectangle
	}
}

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>The point of a gauge from which an element's X and Y are measured.</summary>
	public enum CoordinateOrigin {
		Center,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		CenterTop,
		CenterBottom,
		MiddleLeft,
		MiddleRight
	}
}
