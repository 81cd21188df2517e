/*
 * Names the pump and fan control words 1 and 2, status words 1 and 2, and alarm word.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.F600
{
    public enum HandOffAutoCsaField
    {
        CmdqPumpAndFanControlWord1,
        CmdqPumpAndFanControlWord2,
        CmdqPumpAndFanStatusWord1,
        CmdqPumpAndFanStatusWord2,
        CmdqPumpAndFanAlarmWord,
    }
}
