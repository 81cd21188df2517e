/*
 * Internal list of encoder setup names for supply voltage, baud rate, resolver, pitches and their
 * units, termination and SSI binary mode, mostly in P1 and P2 pairs.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderSetupField
    {
        P1SupplyVoltage,
        SupplyVoltage,
        P1CommsBaudRate,
        P2CommsBaudRate,
        P1ResolverPoles,
        P1ResolverExcitation,
        P1PolePitch,
        P2PolePitch,
        P1LinearLinePitch,
        P2LinearLinePitch,
        P1LinearCommsPitch,
        P2LinearCommsPitch,
        P1LinearCommsAndLinePitchUnits,
        P2LinearCommsAndLinePitchUnits,
        P1TerminationSelect,
        TerminationSelect,
        P1SsiBinaryMode,
        P2SsiBinaryMode
    }
}
