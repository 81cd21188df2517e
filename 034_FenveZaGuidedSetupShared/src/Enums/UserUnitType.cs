namespace FenveZa.GuidedSetup.Shared.Enums
{
    /// <summary>
    /// Defines differnent user units to set sub values for first drive unit to lowest user value.
    /// </summary>
    public enum UserUnitType
    {
        /// <summary>
        /// No unit type
        /// </summary>
        None,

        /// <summary>
        /// User unit type
        /// </summary>
        Uu = 1,

        /// <summary>
        /// Percentage unit type
        /// </summary>
        Percent = 2,

        /// <summary>
        /// Parts per million 
        /// </summary>
        Ppm = 5,

        /// <summary>
        /// Revolutions per second
        /// </summary>
        OnePerMin = 10,

        /// <summary>
        /// Revolution per min
        /// </summary>
        Rpm = 11,

        /// <summary>
        /// Pulse per second
        /// </summary>
        PulsePerSec = 12,

        /// <summary>
        /// Litre per second
        /// </summary>
        LitrePerSec = 20,

        /// <summary>
        /// Litre per minute
        /// </summary>
        LitrePerMin = 21,

        /// <summary>
        /// Litres per hour
        /// </summary>
        LitrePerHour = 22,

        /// <summary>
        /// Cubic metres per second
        /// </summary>
        MetreCubedPerSec = 23,

        /// <summary>
        /// Cubic metres per minute
        /// </summary>
        MetreCubedPerMin = 24,

        /// <summary>
        /// Cubic metres per hour
        /// </summary>
        MetreCubedPerHour = 25,

        /// <summary>
        /// Kilograms per second
        /// </summary>
        KilogramPerSec = 30,

        /// <summary>
        /// Kilograms per minute
        /// </summary>
        KilogramPerMinute = 31,

        /// <summary>
        /// Kilograms per hour
        /// </summary>
        KilogramPerHour = 32,

        /// <summary>
        /// Metric tonnes per minute
        /// </summary>
        TonnePerMinute = 33,

        /// <summary>
        /// Metric tonnes per hour
        /// </summary>
        TonnePerHour = 34,

        /// <summary>
        /// Metres per second
        /// </summary>
        MetrePerSecond = 40,

        /// <summary>
        /// Metres per minute
        /// </summary>
        MetrePerMinute = 41,

        /// <summary>
        /// Metres
        /// </summary>
        Metre = 45,

        /// <summary>
        /// Degrees Celsius
        /// </summary>
        Centigrade = 60,

        /// <summary>
        /// Millibars
        /// </summary>
        Millibar = 70,

        /// <summary>
        /// Bars
        /// </summary>
        Bar = 71,

        /// <summary>
        /// Pascals
        /// </summary>
        Pascal = 72,

        /// <summary>
        /// Kilopascals
        /// </summary>
        KiloPascal = 73,

        /// <summary>
        /// Metres of water guage pressure
        /// </summary>
        MeterWaterGauge = 74,

        /// <summary>
        /// Millimetres of mercury (pressure)
        /// </summary>
        MillimetreMercury = 75,

        /// <summary>
        /// Kilowatts
        /// </summary>
        Kilowatt = 80,

        /// <summary>
        /// Imperial gallons per minute (Alternate symbol)
        /// </summary>
        GallonsPerMinuteAlt = 120,

        /// <summary>
        /// Gallons per second
        /// </summary>
        GallonsPerSecond = 121,

        /// <summary>
        /// Gallons per minute
        /// </summary>
        GallonsPerMinute = 122,

        /// <summary>
        /// Gallons per hour
        /// </summary>
        GallonsPerHour = 123,

        /// <summary>
        /// Cubic feet per minute (Alternate symbol for cusec)
        /// </summary>
        FeetCubedPerMinuteAlt = 124,

        /// <summary>
        /// Cubic feet per second
        /// </summary>
        FeetCubedPerSecond = 125,

        /// <summary>
        /// Cubic feet per minute (Standard symbol for cusec)
        /// </summary>
        FeetCubedPerMinute = 126,

        /// <summary>
        /// Cubic feet per hour
        /// </summary>
        FeetCubedPerHour = 127,

        /// <summary>
        /// Pounds per second
        /// </summary>
        PoundPerSecond = 130,

        /// <summary>
        /// Pounds per minute
        /// </summary>
        PoundPerMinute = 131,

        /// <summary>
        /// Pounds per hour
        /// </summary>
        PoundPerHour = 132,

        /// <summary>
        /// Feet per second
        /// </summary>
        FeetPerSecond = 140,

        /// <summary>
        /// Feet per minute
        /// </summary>
        FeetPerMinute = 141,

        /// <summary>
        /// Feet
        /// </summary>
        Feet = 145,

        /// <summary>
        /// Degrees Fahrenheit
        /// </summary>
        Fahrenheit = 160,

        /// <summary>
        /// [PSIG] Gauge Pressure in pounds per square inch (Alternate symbol)
        /// </summary>
        PoundsPerSquareInchAlt = 170,

        /// <summary>
        /// [PSIG] Gauge Pressure in pounds per square inch (Standard symbol)
        /// </summary>
        PoundsPerSquareInch = 171,

        /// <summary>
        /// Inches of water
        /// </summary>
        InchWaterGauge = 172,

        /// <summary>
        /// Feet of water
        /// </summary>
        FeetWaterGauge = 173,

        /// <summary>
        /// Inches of mercury
        /// </summary>
        InchMercury = 174,

        /// <summary>
        /// Horsepower
        /// </summary>
        HorsePower = 180,
    }
}
