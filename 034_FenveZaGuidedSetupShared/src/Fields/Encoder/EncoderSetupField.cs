/*
 * Field keys for basic encoder setup: supply voltage, baud rate, resolver, pitch and units,
 * termination and SSI binary mode. Most come as P1 and P2 pairs, some in unprefixed form, and
 * values run from zero in declaration order.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderSetupField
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
        P2SsiBinaryMode,
    }
}
