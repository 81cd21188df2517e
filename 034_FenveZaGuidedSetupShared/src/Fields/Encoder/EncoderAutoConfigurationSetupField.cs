/*
 * Field keys for the auto-configuration select setting on encoder ports P1 and P2.
 */
namespace FenveZa.GuidedSetup.Shared.Fields.Encoder
{
    public enum EncoderAutoConfigurationSetupField
    {
        P1AutoConfigSelect,
        P2AutoConfigSelect,
    }
}
