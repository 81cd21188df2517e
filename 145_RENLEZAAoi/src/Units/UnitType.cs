namespace RENLEZA.Aoi.Units
{
	/// <summary>
	/// Angle units start at 0 and length units at 100, so the two groups can be told apart by value
	/// range.
	/// </summary>
	public enum UnitType
	{
		/// <summary>Operator: AngularMeasure</summary>
		Degree = 0,
		/// <summary>Operator: AngularMeasure</summary>
		Radian = 1,
		/// <summary>Operator: AngularMeasure</summary>
		Minute = 2,
		/// <summary>Operator: AngularMeasure</summary>
		Second = 3,
		/// <summary>Operator: AngularMeasure</summary>
		Revolution = 4,

		/// <summary>Operator: LengthMeasure</summary>
		Micrometre = 100,
		/// <summary>Operator: LengthMeasure</summary>
		Millimetre = 101,
		/// <summary>Operator: LengthMeasure</summary>
		Centimetre = 102,
		/// <summary>Operator: LengthMeasure</summary>
		Metre = 103,
		/// <summary>Operator: LengthMeasure</summary>
		Thou = 104,
		/// <summary>Operator: LengthMeasure</summary>
		Inch = 105,
		/// <summary>Operator: LengthMeasure</summary>
		Foot = 106,
		/// <summary>Operator: LengthMeasure</summary>
		Yard = 107
	}
}
