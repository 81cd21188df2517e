/*
 * Enumerates the Cpr calculation types with fixed values from 0 to 10. Zero sits at 4 and Invalid
 * at 7, so the numbering is not grouped by kind, and each value is set explicitly.
 */
namespace FenveZa.GuidedSetup.Shared.Enums
{
    public enum CprCalculationType
    {
         RotaryLinesPerRevTimes4 = 0,

         TwoToPowerCommsbitsMinusRotaryTurnsbits = 1,

         ResolverPolePairsTimes1600 = 2,

         NumberOfMotorPolesTimes6 = 3,

         Zero = 4,

         RotaryLinesPerRevTimes2 = 5,

         RotaryLinesPerRevTimes1024 = 6,

         Invalid = 7,

         P1LinearLinePitchDivideBy4 = 8,

         P1LinearLinePitchDivideBy1024 = 9,

         P1LinearCommsPitch = 10
    }
}
