namespace RENLEZA.Aoi.Enums.F600
{
    /// <summary>
    /// Possible User Unit Types.
    /// </summary>
    public enum UserUnitType
    {
        /// <summary>
        /// No unit.
        /// </summary>
        None,

        /// <summary>
        /// UU.
        /// </summary>
        Uu = 1,

        /// <summary>
        /// %.
        /// </summary>
        Percent = 2,

        /// <summary>
        /// ppm.
        /// </summary>
        Ppm = 5,

        /// <summary>
        /// 1/min (min-1).
        /// </summary>
        OnePerMin = 10,

        /// <summary>
        /// rev/min  .
        /// </summary>
        Rpm = 11,

        /// <summary>
        /// pulse/s  .
        /// </summary>
        PulsePerSec = 12,

        /// <summary>
        /// L/s.
        /// </summary>
        LitrePerSec = 20,

        /// <summary>
        /// L/min.
        /// </summary>
        LitrePerMin = 21,

        /// <summary>
        /// L/h.
        /// </summary>
        LitrePerHour = 22,

        /// <summary>
        /// m3/s.
        /// </summary>
        MetreCubedPerSec = 23,

        /// <summary>
        /// m3/min.
        /// </summary>
        MetreCubedPerMin = 24,

        /// <summary>
        /// m3/h.
        /// </summary>
        MetreCubedPerHour = 25,

        /// <summary>
        /// kg/s.
        /// </summary>
        KilogramPerSec = 30,

        /// <summary>
        /// kg/min.
        /// </summary>
        KilogramPerMinute = 31,

        /// <summary>
        /// kg/h.
        /// </summary>
        KilogramPerHour = 32,

        /// <summary>
        /// t/min.
        /// </summary>
        TonnePerMinute = 33,

        /// <summary>
        /// t/h.
        /// </summary>
        TonnePerHour = 34,

        /// <summary>
        /// m/s.
        /// </summary>
        MetrePerSecond = 40,

        /// <summary>
        /// m/min.
        /// </summary>
        MetrePerMinute = 41,

        /// <summary>
        /// m.
        /// </summary>
        Metre = 45,

        /// <summary>
        /// °C/Degrees Celsius.
        /// </summary>
        Centigrade = 60,

        /// <summary>
        /// mbar.
        /// </summary>
        Millibar = 70,

        /// <summary>
        /// bar.
        /// </summary>
        Bar = 71,

        /// <summary>
        /// Pa.
        /// </summary>
        Pascal = 72,

        /// <summary>
        /// kPa.
        /// </summary>
        KiloPascal = 73,

        /// <summary>
        /// mWG.
        /// </summary>
        MeterWaterGauge = 74,

        /// <summary>
        /// mmHg.
        /// </summary>
        MillimetreMercury = 75,

        /// <summary>
        /// kW.
        /// </summary>
        Kilowatt = 80,

        /// <summary>
        /// GPM.
        /// </summary>
        GallonsPerMinuteAlt = 120,

        /// <summary>
        /// gallons/sec.
        /// </summary>
        GallonsPerSecond = 121,

        /// <summary>
        /// gallon/min or Gal/Min or GPM.
        /// </summary>
        GallonsPerMinute = 122,

        /// <summary>
        /// Gallons/Hr or Gal/Hr or GPH.
        /// </summary>
        GallonsPerHour = 123,

        /// <summary>
        /// CFM.
        /// </summary>
        FeetCubedPerMinuteAlt = 124,

        /// <summary>
        /// cubic feet/sec.
        /// </summary>
        FeetCubedPerSecond = 125,

        /// <summary>
        /// ft3/min or CFM.
        /// </summary>
        FeetCubedPerMinute = 126,

        /// <summary>
        /// Cubic feet/Hr or ft3/Hr or CFH.
        /// </summary>
        FeetCubedPerHour = 127,

        /// <summary>
        /// lb/sec.
        /// </summary>
        PoundPerSecond = 130,

        /// <summary>
        /// lb/min.
        /// </summary>
        PoundPerMinute = 131,

        /// <summary>
        /// lb/hr.
        /// </summary>
        PoundPerHour = 132,

        /// <summary>
        /// FPS ft/sec.
        /// </summary>
        FeetPerSecond = 140,

        /// <summary>
        /// FPM ft/min.
        /// </summary>
        FeetPerMinute = 141,

        /// <summary>
        /// ft.
        /// </summary>
        Feet = 145,

        /// <summary>
        /// °F/Degrees Fahrenheit.
        /// </summary>
        Fahrenheit = 160,

        /// <summary>
        /// psi.
        /// </summary>
        PoundsPerSquareInchAlt = 170,

        /// <summary>
        /// PSI.
        /// </summary>
        PoundsPerSquareInch = 171,

        /// <summary>
        /// inWG.
        /// </summary>
        InchWaterGauge = 172,

        /// <summary>
        /// ftWG.
        /// </summary>
        FeetWaterGauge = 173,

        /// <summary>
        /// inHg.
        /// </summary>
        InchMercury = 174,

        /// <summary>
        /// HP.
        /// </summary>
        HorsePower = 180,
    }
}
