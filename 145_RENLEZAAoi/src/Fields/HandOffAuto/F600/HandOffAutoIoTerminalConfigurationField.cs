/*
 * Names the hand select and auto select input settings.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.F600
{
    public enum HandOffAutoIoTerminalConfigurationField
    {
        CmdqHandSelectInput,
        CmdqAutoSelectInput,
    }
}
