namespace FenveZa.GuidedSetup.Shared.Units
{
    /// <summary>
    ///  Use the UnitsNet.Units classes to name the types.
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// Angle unit UnitsNet.Units.AngleUnit.Degree
        /// </summary>
        Degree,

        /// <summary>
        /// Angle Unit UnitsNet.Units.AngleUnit.Radian
        /// </summary>
        Radian,

        /// <summary>
        /// Angle Unit UnitsNet.Units.AngleUnit.Minute
        /// </summary>
        Minute,

        /// <summary>
        /// Angle Unit UnitsNet.Units.AngleUnit.Second
        /// </summary>
        Second,

        /// <summary>
        /// Angle Unit UnitsNet.Units.AngleUnit.Revolution
        /// </summary>
        Revolution,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Micrometre
        /// </summary>
        Micrometre = 100,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Millimetre
        /// </summary>
        Millimetre,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Centimetre
        /// </summary>
        Centimetre,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Metre
        /// </summary>
        Metre,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Thou
        /// </summary>
        Thou,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Inch
        /// </summary>
        Inch,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Foot
        /// </summary>
        Foot,

        /// <summary>
        /// Length Unit UnitsNet.Units.LengthUnit.Yard
        /// </summary>
        Yard,
    }
}
