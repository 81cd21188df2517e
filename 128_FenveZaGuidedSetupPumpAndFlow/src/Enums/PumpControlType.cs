/*
 * Lists the pump control choices. NoSelection is -1, so SinglePump is 0 and is also the enum's
 * default value, and MultiLeader is 2.
 */
using FenveZa.GuidedSetup.Shared.Enums;

namespace FenveZa.GuidedSetup.PumpAndFlow.Enums
{
    public enum PumpControlType
    {
        [HumanReadable("None")]
        NoSelection = -1,
        
        [HumanReadable("Single pump / VSD application")]
        SinglePump,

        [HumanReadable("Lead/lag control (Cascade)")]
        Cascade,

        [HumanReadable("Leader mode", "Leader mode multilift")]
        MultiLeader
    } 
}
