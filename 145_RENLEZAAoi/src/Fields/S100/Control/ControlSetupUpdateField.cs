/*
 * Lists the S100 control setup fields: reference selector and four reference selects, PID 1 source
 * fields, analogue input modes, digital I/O modes and destinations, and run enable configuration.
 */
namespace RENLEZA.Aoi.Fields.S100.Control
{
    public enum ControlSetupUpdateField
    {
        /// <summary>
        /// Members take implicit values 0 to 16 in declared order, so inserting or reordering
        /// shifts every later value.
        /// </summary>
        DigitalReferencePowerUp,
        ReferenceSelector,
        Reference1Select,
        Reference2Select,
        Reference3Select,
        Reference4Select,
        Pid1ReferenceSource,
	    Pid1FeedbackSource,
	    Pid1FeedForwardSource,
	    Pid1EnableSource,
	    AnalogInput1Mode,
	    AnalogInput2Mode,
	    Dio01Mode,
	    Di05Mode,
	    Di01Destination,
	    Di05Destination,
	    EnableRunConfiguration
    }
}
