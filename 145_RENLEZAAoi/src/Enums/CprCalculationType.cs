namespace RENLEZA.Aoi.Enums {
    /// <summary>
    /// Possible CPR Calculation types
    /// </summary>
    public enum CprCalculationType {
        /// <summary>
        /// For type A encoders with line resolution in cycles per rev.
        /// Formula = LinesPerRev * 4 .
        /// </summary>
        RotaryLinesPerRevTimes4,

        /// <summary>
        /// For Type A encoders with min cycle time.
        /// Formula = 2(Sum of C8-C9) - (Sum of C6-C7)
        /// </summary>
        TwoToPowerCommsbitsMinusRotaryTurnsbits,

        /// <summary>
        /// For type S resolvers
        /// Formula = Pole Pairs * 1600.
        /// </summary>
        ResolverPolePairsTimes1600,

        /// <summary>
        /// For Type S encoders
        /// Formula = Number of Motor Poles * 6.
        /// </summary>
        NumberOfMotorPolesTimes6,

        /// <summary>
        /// There is no CPR calculation required so return zero.
        /// </summary>
        Zero,

        /// <summary>
        /// For type F and H with sinusoidal line resolution in cycles/rev.
        /// Formula = Sin/Cos Cyc/Rev * 2.
        /// </summary>
        RotaryLinesPerRevTimes2,

        /// <summary>
        /// For type F, G and H encoders with line resolution in bits.
        /// Formula = 2 to the power of variable dependent on the encoder type.
        /// </summary>
        RotaryLinesPerRevTimes1024,

        /// <summary>
        /// For there are insufficient conditions available to calculate the cycles per rev.
        /// InValid catches the fault conditions. 
        /// </summary>
        Invalid,

        /// <summary>
        /// For P1 line resolution in cycles per rev.
        /// Formula = Line Pitch / 4.
        /// </summary>
        P1LinearLinePitchDivideBy4,

        /// <summary>
        /// For P1 line resolution in bits.
        /// Formula = Line Pitch / 1024.
        /// </summary>
        P1LinearLinePitchDivideBy1024,

        /// <summary>
        /// For P1 with min cycle time.
        /// Formula = Pitch / Sum of C6-C7.
        /// </summary>
        P1LinearCommsPitch
    }
}
