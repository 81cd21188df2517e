using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.VolumeAndFlow
{
    /// <summary>
    /// The flow meter setup is combined to a single field CmdqFlowMeterSourceSelect
    /// </summary>
    public enum FlowMeterSourceField
    {
        /// <summary>
        /// This one parameter selects the flow meter source.
        /// </summary>
        CmdqFlowMeterSourceSelect
    }
}
