/*
 * Holds the single flow meter source select setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.VolumeAndFlow
{
    public enum FlowMeterSourceField
    {
        CmdqFlowMeterSourceSelect,
    }
}
