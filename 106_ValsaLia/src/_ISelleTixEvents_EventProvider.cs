/*
 * Implements _ISelleTixEvents_Event explicitly and forwards each event's add and remove to the
 * provider's add_ and remove_ methods. Finalize tears the connection down under a lock on the
 * provider: it calls Unadvise with every sink helper's cookie and then releases the COM reference
 * to the connection point.
 */
namespace ValsaLia
{

internal sealed partial class _ISelleTixEvents_EventProvider
{
	/// <summary>
	/// The explicit implementation makes these events reachable only through an
	/// _ISelleTixEvents_Event reference, which is how ComEventInterface routes subscriptions to
	/// this provider.
	/// </summary>
	event _ISelleTixEvents_DiagramChangedEventHandler _ISelleTixEvents_Event.DiagramChanged
	{
		add { add_DiagramChanged(value); }
		remove { remove_DiagramChanged(value); }
	}
	
	event _ISelleTixEvents_ZoomLevelChangedEventHandler _ISelleTixEvents_Event.ZoomLevelChanged
	{
		add { add_ZoomLevelChanged(value); }
		remove { remove_ZoomLevelChanged(value); }
	}
	
	event _ISelleTixEvents_ParameterValueRequestEventHandler _ISelleTixEvents_Event.ParameterValueRequest
	{
		add { add_ParameterValueRequest(value); }
		remove { remove_ParameterValueRequest(value); }
	}
	
	event _ISelleTixEvents_ParameterWriteRequestEventHandler _ISelleTixEvents_Event.ParameterWriteRequest
	{
		add { add_ParameterWriteRequest(value); }
		remove { remove_ParameterWriteRequest(value); }
	}
	
	event _ISelleTixEvents_ParameterHelpRequestedEventHandler _ISelleTixEvents_Event.ParameterHelpRequested
	{
		add { add_ParameterHelpRequested(value); }
		remove { remove_ParameterHelpRequested(value); }
	}
	
	event _ISelleTixEvents_ParameterInfoRequestEventHandler _ISelleTixEvents_Event.ParameterInfoRequest
	{
		add { add_ParameterInfoRequest(value); }
		remove { remove_ParameterInfoRequest(value); }
	}
	
	event _ISelleTixEvents_AddParameterToDataLoopEventHandler _ISelleTixEvents_Event.AddParameterToDataLoop
	{
		add { add_AddParameterToDataLoop(value); }
		remove { remove_AddParameterToDataLoop(value); }
	}
	
	event _ISelleTixEvents_AddParametersToDataLoopEventHandler _ISelleTixEvents_Event.AddParametersToDataLoop
	{
		add { add_AddParametersToDataLoop(value); }
		remove { remove_AddParametersToDataLoop(value); }
	}
	
	event _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler _ISelleTixEvents_Event.RemoveParameterFromDataLoop
	{
		add { add_RemoveParameterFromDataLoop(value); }
		remove { remove_RemoveParameterFromDataLoop(value); }
	}
	
	event _ISelleTixEvents_RemoveAllParametersFromDataLoopEventHandler _ISelleTixEvents_Event.RemoveAllParametersFromDataLoop
	{
		add { add_RemoveAllParametersFromDataLoop(value); }
		remove { remove_RemoveAllParametersFromDataLoop(value); }
	}
	
	event _ISelleTixEvents_ParameterSelectedEventHandler _ISelleTixEvents_Event.ParameterSelected
	{
		add { add_ParameterSelected(value); }
		remove { remove_ParameterSelected(value); }
	}
	
	event _ISelleTixEvents_ParameterEditRequestEventHandler _ISelleTixEvents_Event.ParameterEditRequest
	{
		add { add_ParameterEditRequest(value); }
		remove { remove_ParameterEditRequest(value); }
	}
	
	event _ISelleTixEvents_ApplicationHelpRequestedEventHandler _ISelleTixEvents_Event.ApplicationHelpRequested
	{
		add { add_ApplicationHelpRequested(value); }
		remove { remove_ApplicationHelpRequested(value); }
	}
	
	event _ISelleTixEvents_SendParameterEventHandler _ISelleTixEvents_Event.SendParameter
	{
		add { add_SendParameter(value); }
		remove { remove_SendParameter(value); }
	}
	
	/// <summary>
	/// Disconnects every remaining subscription and releases the connection point. Dispose calls
	/// it; any failure from the control is swallowed.
	/// </summary>
	private void  Finalize()
	{
		try
		{
			// Locking on the provider instance keeps the teardown from running at the same time as
			// any other code that locks the same object.
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint != null)
			{
				// The count is read once, and each element is cast from the untyped list to
				// _ISelleTixEvents_SinkHelper to reach the cookie that identifies that sink's
				// connection.
				int helperCount = m_aEventSinkHelpers.Count;
				for (int i = 0; i < helperCount; i++)
				{
					_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
					m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
				}
				// Released only after every cookie has been unadvised, because Unadvise needs the
				// live connection point.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
			}
		}
		catch (System.Exception)
		{
		}
		finally
		{
			// Exit sits in finally, so the lock is freed even when Unadvise or the release throws.
			System.Threading.Monitor.Exit(this);
		}
	}
}
}
