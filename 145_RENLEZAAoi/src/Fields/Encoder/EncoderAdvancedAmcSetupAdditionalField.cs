/*
 * Internal single-member enum naming P1 absolute turns recovery enable.
 */
namespace RENLEZA.Aoi.Fields.Encoder
{
    internal enum EncoderAdvancedAmcSetupAdditionalField
    {
        P1AbsoluteTurnsRecoveryEnable
    }
}
