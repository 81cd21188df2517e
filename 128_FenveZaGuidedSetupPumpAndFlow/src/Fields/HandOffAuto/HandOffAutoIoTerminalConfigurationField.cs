/*
 * Names the hand select and auto select input terminal fields.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto
{
    public enum HandOffAutoIoTerminalConfigurationField
    {
        CmdqHandSelectInput,
        CmdqAutoSelectInput
    }
}
