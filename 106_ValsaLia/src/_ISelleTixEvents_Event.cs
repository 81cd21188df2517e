/*
 * Exposes the control's _ISelleTixEvents source events as ordinary .NET events, so handlers can be
 * attached with += without handling the connection point directly.
 */
namespace ValsaLia {
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// .NET events for the control's _ISelleTixEvents source interface. _ISelleTixEvents_EventProvider
    /// connects each subscription to the control's connection point.
    /// </summary>
    [ComEventInterface(typeof(_ISelleTixEvents), typeof(_ISelleTixEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _ISelleTixEvents_Event {
        /// <summary>
        /// Each handler type must match the event of the same name on SelleTixClass and in the
        /// provider's explicit implementation.
        /// </summary>
        event _ISelleTixEvents_DiagramChangedEventHandler DiagramChanged;

        event _ISelleTixEvents_ZoomLevelChangedEventHandler ZoomLevelChanged;

        event _ISelleTixEvents_ParameterValueRequestEventHandler ParameterValueRequest;

        event _ISelleTixEvents_ParameterWriteRequestEventHandler ParameterWriteRequest;

        event _ISelleTixEvents_ParameterHelpRequestedEventHandler ParameterHelpRequested;

        event _ISelleTixEvents_ParameterInfoRequestEventHandler ParameterInfoRequest;

        event _ISelleTixEvents_AddParameterToDataLoopEventHandler AddParameterToDataLoop;

        event _ISelleTixEvents_AddParametersToDataLoopEventHandler AddParametersToDataLoop;

        event _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler RemoveParameterFromDataLoop;

        event _ISelleTixEvents_RemoveAllParametersFromDataLoopEventHandler RemoveAllParametersFromDataLoop;

        event _ISelleTixEvents_ParameterSelectedEventHandler ParameterSelected;

        event _ISelleTixEvents_ParameterEditRequestEventHandler ParameterEditRequest;

        event _ISelleTixEvents_ApplicationHelpRequestedEventHandler ApplicationHelpRequested;

        event _ISelleTixEvents_SendParameterEventHandler SendParameter;
    }
}
