/*
 * Enumerations naming hand-off-auto setup fields, one enum per setup section: CSA control, status
 * and alarm words, hand-mode timeout, hand references, IO terminal inputs, the remote-control
 * watchdog time and the switching-selection input mode.
 */
namespace RENLEZA.Aoi.Fields.F600.HandOffAuto
{
    public enum HandOffAutoCsaField
    {
        CmdqPumpAndFanControlWord1,
        CmdqPumpAndFanControlWord2,
        CmdqPumpAndFanStatusWord1,
        CmdqPumpAndFanStatusWord2,
        CmdqPumpAndFanAlarmWord
    }

    public enum HandOffAutoHandModeTimeoutField
    {
        CmdqHandModeTimeout
    }

    public enum HandOffAutoHandReferencesField
    {
        CmdqHandModeRefSelect,
        PresetReference2
    }

    public enum HandOffAutoIoTerminalConfigurationField
    {
        CmdqHandSelectInput,
        CmdqAutoSelectInput
    }

    public enum HandOffAutoRemoteControlField
    {
        CmdqControlWordWatchdogTime
    }

    public enum HandOffAutoSwitchingSelectionField
    {
        CmdqHandOffAutoInputMode
    }
}
