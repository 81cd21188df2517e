/*
 * Implements the _ISelleTixEvents interface by forwarding each of its fourteen event methods to a
 * matching public delegate field. A caller creates the helper and assigns the delegates it needs.
 * Calls made through the interface then reach those delegates, and an unassigned field makes the
 * matching call do nothing. Methods without a result simply return when their field is null, while
 * the two that return enmParameterStatus fall back to the enum's zero value. The fields are the
 * only state, and each method reads only its own field.
 */
namespace ValsaLia
{
    /// <summary>
    /// Helper class that receives connection point events and redirects them
    /// to a client-defined delegate object of the appropriate type.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _ISelleTixEvents_SinkHelper : _ISelleTixEvents
    {
        /// <summary>
        /// There is one field per event. The fields are public, so callers attach or detach a
        /// handler by plain assignment or with += and -=. Several handlers combined with += form a
        /// multicast delegate, and all of them run on each event.
        /// </summary>
        public _ISelleTixEvents_DiagramChangedEventHandler m_DiagramChangedDelegate;
        public _ISelleTixEvents_ZoomLevelChangedEventHandler m_ZoomLevelChangedDelegate;
        public _ISelleTixEvents_ParameterValueRequestEventHandler m_ParameterValueRequestDelegate;
        public _ISelleTixEvents_ParameterWriteRequestEventHandler m_ParameterWriteRequestDelegate;
        public _ISelleTixEvents_ParameterHelpRequestedEventHandler m_ParameterHelpRequestedDelegate;
        public _ISelleTixEvents_ParameterInfoRequestEventHandler m_ParameterInfoRequestDelegate;
        public _ISelleTixEvents_AddParameterToDataLoopEventHandler m_AddParameterToDataLoopDelegate;
        public _ISelleTixEvents_AddParametersToDataLoopEventHandler m_AddParametersToDataLoopDelegate;
        public _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler m_RemoveParameterFromDataLoopDelegate;
        public _ISelleTixEvents_RemoveAllParametersFromDataLoopEventHandler m_RemoveAllParametersFromDataLoopDelegate;
        public _ISelleTixEvents_ParameterSelectedEventHandler m_ParameterSelectedDelegate;
        public _ISelleTixEvents_ParameterEditRequestEventHandler m_ParameterEditRequestDelegate;
        public _ISelleTixEvents_ApplicationHelpRequestedEventHandler m_ApplicationHelpRequestedDelegate;
        public _ISelleTixEvents_SendParameterEventHandler m_SendParameterDelegate;
        /// <summary>
        /// It starts at zero, and nothing in this class reads or changes it after the constructor.
        /// </summary>
        public int m_dwCookie;

        public void DiagramChanged()
        {
            // The null test turns an event without a subscriber into a no-op instead of a
            // NullReferenceException. Every other forwarding method uses the same pattern.
            if (m_DiagramChangedDelegate != null)
                m_DiagramChangedDelegate();
        }

        public void ZoomLevelChanged()
        {
            if (m_ZoomLevelChangedDelegate != null)
                m_ZoomLevelChangedDelegate();
        }

        /// <summary>
        /// With a multicast delegate every handler runs, but the returned status and both out
        /// values come from the last handler invoked.
        /// </summary>
        public enmParameterStatus ParameterValueRequest(int hAdapter, int nParamNumber, bool bForceRefresh, out int plDataSize, out ushort pwDataType)
        {
            if (m_ParameterValueRequestDelegate != null)
                return m_ParameterValueRequestDelegate(hAdapter, nParamNumber, bForceRefresh, out plDataSize, out pwDataType);
            // With no handler registered, the control gets default(enmParameterStatus), the enum's
            // zero value, and 0 for size and type.
            plDataSize = 0;
            // C# requires both out parameters to be assigned on every path, so the no-handler
            // branch must set them before returning.
            pwDataType = 0;
            return default(enmParameterStatus);
        }

        public enmParameterStatus ParameterWriteRequest(int hAdapter, int nParamNumber, long lDataSize, ushort wDataType)
        {
            if (m_ParameterWriteRequestDelegate != null)
                return m_ParameterWriteRequestDelegate(hAdapter, nParamNumber, lDataSize, wDataType);
            // Without a handler the write is answered with the zero enmParameterStatus value, the
            // same fallback ParameterValueRequest uses. The size and type arguments are then
            // ignored.
            return default(enmParameterStatus);
        }

        public void ParameterHelpRequested(int hAdapter, int nParamNumber)
        {
            if (m_ParameterHelpRequestedDelegate != null)
                m_ParameterHelpRequestedDelegate(hAdapter, nParamNumber);
        }

        /// <summary>
        /// The array and flags reach the handler exactly as received, because this method does no
        /// checking of its own.
        /// </summary>
        public void ParameterInfoRequest(System.Array aBlkAdptInfo, enmParameterInfoRequestFlags nParamInfoFlags)
        {
            if (m_ParameterInfoRequestDelegate != null)
                m_ParameterInfoRequestDelegate(aBlkAdptInfo, nParamInfoFlags);
        }

        public void AddParameterToDataLoop(int hAdapter, int nParamNumber)
        {
            if (m_AddParameterToDataLoopDelegate != null)
                m_AddParameterToDataLoopDelegate(hAdapter, nParamNumber);
        }

        /// <summary>
        /// As with ParameterInfoRequest, the array reference is passed straight through to the
        /// handler.
        /// </summary>
        public void AddParametersToDataLoop(System.Array aBlkAdptInfo)
        {
            if (m_AddParametersToDataLoopDelegate != null)
                m_AddParametersToDataLoopDelegate(aBlkAdptInfo);
        }

        public void RemoveParameterFromDataLoop(int hAdapter, int nParamNumber)
        {
            if (m_RemoveParameterFromDataLoopDelegate != null)
                m_RemoveParameterFromDataLoopDelegate(hAdapter, nParamNumber);
        }

        public void RemoveAllParametersFromDataLoop()
        {
            if (m_RemoveAllParametersFromDataLoopDelegate != null)
                m_RemoveAllParametersFromDataLoopDelegate();
        }
        public void ParameterSelected(int hAdapter, int nParamNumber)
        {
            if (m_ParameterSelectedDelegate != null)
                m_ParameterSelectedDelegate(hAdapter, nParamNumber);
        }

        public void ParameterEditRequest(int hAdapter, int nParamNumber)
        {
            if (m_ParameterEditRequestDelegate != null)
                m_ParameterEditRequestDelegate(hAdapter, nParamNumber);
        }

        public void ApplicationHelpRequested()
        {
            if (m_ApplicationHelpRequestedDelegate != null)
                m_ApplicationHelpRequestedDelegate();
        }

        public void SendParameter(int hAdapter, int nParamNumber)
        {
            if (m_SendParameterDelegate != null)
                m_SendParameterDelegate(hAdapter, nParamNumber);
        }

        /// <summary>
        /// Being internal, the constructor can only be called from within this assembly.
        /// </summary>
        internal _ISelleTixEvents_SinkHelper()
        {
            // These assignments match the defaults the runtime already gives fields. A new helper
            // therefore ignores every event until some delegate field is set.
            m_dwCookie = 0;
            m_DiagramChangedDelegate = null;
            m_ZoomLevelChangedDelegate = null;
            m_ParameterValueRequestDelegate = null;
            m_ParameterWriteRequestDelegate = null;
            m_ParameterHelpRequestedDelegate = null;
            m_ParameterInfoRequestDelegate = null;
            m_AddParameterToDataLoopDelegate = null;
            m_AddParametersToDataLoopDelegate = null;
            m_RemoveParameterFromDataLoopDelegate = null;
            m_RemoveAllParametersFromDataLoopDelegate = null;
            m_ParameterSelectedDelegate = null;
            m_ParameterEditRequestDelegate = null;
            m_ApplicationHelpRequestedDelegate = null;
            m_SendParameterDelegate = null;
        }
    }
}
