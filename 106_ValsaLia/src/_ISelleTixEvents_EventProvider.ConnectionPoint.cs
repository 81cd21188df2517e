/*
 * Connects a COM object's connection-point events to .NET delegates, one add_/remove_ pair per
 * event. The constructor stores the object as an IConnectionPointContainer. The first add_ call
 * runs Init, which finds a single connection point by a fixed interface ID and creates the
 * sink-helper list. Each add_ call advises a new sink helper that carries one handler and its
 * cookie. Each remove_ call unadvises the first matching helper, and once the list is empty it
 * releases the connection point so the next add_ runs Init again. Every add_ and remove_ call
 * locks on the provider itself, because they all share the list and the connection point.
 */
namespace ValsaLia
{

internal sealed partial class _ISelleTixEvents_EventProvider : ValsaLia._ISelleTixEvents_Event, System.IDisposable
{
	/// <summary>
	/// Set once by the constructor and never cleared here; Init asks it for the connection point on
	/// the first subscription and again after the last one is removed.
	/// </summary>
	private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
	
	/// <summary>
	/// Holds one sink helper per live subscription, across all events, in the order they were
	/// added. It is null before the first add_ and after the last remove_, and it is always set or
	/// cleared together with m_ConnectionPoint.
	/// </summary>
	private System.Collections.ArrayList m_aEventSinkHelpers;
	/// <summary>
	/// Null means no subscription is active; the add_ methods test this field to decide whether
	/// Init must run first.
	/// </summary>
	private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
	
	/// <summary>
	/// Must run under the provider lock, as every caller here does, because it replaces both shared
	/// fields.
	/// </summary>
	private void  Init()
	{
		System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;
		// The interface identifier is built from 16 fixed bytes and passed by ref, as
		// FindConnectionPoint requires.
		System.Guid tmpGuid = new System.Guid(new byte[] { 111, 190, 235, 166, 181, 103, 53, 64, 141, 122, 237, 190, 173, 108, 127, 15 });
		// The ComTypes signature returns void, so a failing HRESULT, such as the container not
		// supporting this interface, surfaces as an exception. Both fields then stay null and the
		// caller's finally still releases the lock.
		m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tmp);
		// Assigned only after the lookup succeeds, so a failed lookup leaves m_ConnectionPoint
		// null and a later add_ retries Init.
		m_ConnectionPoint = tmp;
		// A fresh list each time, so helpers from an earlier, released connection point are never
		// reused.
		m_aEventSinkHelpers = new System.Collections.ArrayList();
	}
	/// <summary>
	/// Every call makes a separate COM subscription, even for a handler that is already subscribed,
	/// so adding the same delegate twice raises it twice until it is removed twice.
	/// </summary>
	public  void  add_DiagramChanged(_ISelleTixEvents_DiagramChangedEventHandler h)
	{
		try
		{
			// Locking on this serializes all events' add_ and remove_ calls, since they share one
			// list and one connection point.
			System.Threading.Monitor.Enter(this);
			// Lazy setup: the connection point is looked up only when the first handler arrives,
			// or again after the last remove_ released it.
			if (m_ConnectionPoint == null)
				Init();
			// Each helper is the sink object passed to Advise and carries one handler; the other
			// events' delegate fields on this helper stay unset.
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			// If Advise throws, the helper is never added to the list and the lock is still
			// released by the finally block.
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			// The cookie is kept on the helper because Unadvise needs it to end exactly this
			// subscription.
			tmp.m_dwCookie = tempCookie;
			tmp.m_DiagramChangedDelegate = h;
			// The helper is listed only after Advise succeeds, so every listed helper holds a
			// valid cookie.
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Removes at most one subscription per call. A handler that was never added, or a null h,
	/// matches nothing and leaves all state unchanged.
	/// </summary>
	public  void  remove_DiagramChanged(_ISelleTixEvents_DiagramChangedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			// Null when nothing is subscribed, so removing with no subscriptions is a no-op.
			if (m_aEventSinkHelpers != null)
			{
				// The count is read before removal. This is safe because the loop breaks right
				// after the one RemoveAt it can perform.
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					// A do-while guarded by the count check. With 3 helpers, i runs 0, 1, 2 until
					// a match is found or i reaches 3.
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						// Helpers made for other events have this field null and are skipped.
						// Delegate Equals matches on target and method, so an equivalent delegate
						// instance also matches.
						if (tmp.m_DiagramChangedDelegate != null && tmp.m_DiagramChangedDelegate.Equals(h) == true)
						{
							// RemoveAt shifts later helpers down, which is why the search stops
							// instead of continuing with i.
							m_aEventSinkHelpers.RemoveAt(i);
							// Ends the COM subscription for this helper only; other helpers, even
							// ones holding the same handler, stay advised.
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							// Uses the count from before removal. If it was 1, the list is now
							// empty, so the connection point is released and both fields are
							// nulled together, keeping the invariant that Init relies on.
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							// Only the first match is removed. If the same delegate was added
							// twice, a second remove_ call is needed for the second helper.
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same pattern as add_DiagramChanged, but the handler is stored in the zoom-level field of the
	/// new helper.
	/// </summary>
	public  void  add_ZoomLevelChanged(_ISelleTixEvents_ZoomLevelChangedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			// Shares the connection point with every other event, so a DiagramChanged subscription
			// already present means Init is skipped here.
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			// Storing the handler after Advise and the cookie follows the same order as the other
			// add_ methods; the helper is not listed until the next line.
			tmp.m_ZoomLevelChangedDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Searches the shared list but matches only on the zoom-level field, so a helper added for
	/// another event is never removed here.
	/// </summary>
	public  void  remove_ZoomLevelChanged(_ISelleTixEvents_ZoomLevelChangedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ZoomLevelChangedDelegate != null && tmp.m_ZoomLevelChangedDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							// Here the last helper of any event empties the list. Removing the
							// only zoom handler while a DiagramChanged helper remains gives
							// helperCount 2, so the connection point is kept.
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Advises a new helper whose parameter-value-request field holds h; the lookup, cookie and
	/// list steps are those of the other add_ methods.
	/// </summary>
	public  void  add_ParameterValueRequest(_ISelleTixEvents_ParameterValueRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			// Only this field is set on the helper, which is what lets the matching remove_ method
			// pick out this event's helpers.
			tmp.m_ParameterValueRequestDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Removes the first helper whose parameter-value-request field equals h, then releases the
	/// connection point if that helper was the only one listed.
	/// </summary>
	public  void  remove_ParameterValueRequest(_ISelleTixEvents_ParameterValueRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ParameterValueRequestDelegate != null && tmp.m_ParameterValueRequestDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the write-request event.
	/// </summary>
	public  void  add_ParameterWriteRequest(_ISelleTixEvents_ParameterWriteRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_ParameterWriteRequestDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the write-request field.
	/// </summary>
	public  void  remove_ParameterWriteRequest(_ISelleTixEvents_ParameterWriteRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ParameterWriteRequestDelegate != null && tmp.m_ParameterWriteRequestDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the parameter help event.
	/// </summary>
	public  void  add_ParameterHelpRequested(_ISelleTixEvents_ParameterHelpRequestedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_ParameterHelpRequestedDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the parameter help field.
	/// </summary>
	public  void  remove_ParameterHelpRequested(_ISelleTixEvents_ParameterHelpRequestedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ParameterHelpRequestedDelegate != null && tmp.m_ParameterHelpRequestedDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the info-request event.
	/// </summary>
	public  void  add_ParameterInfoRequest(_ISelleTixEvents_ParameterInfoRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_ParameterInfoRequestDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the info-request field.
	/// </summary>
	public  void  remove_ParameterInfoRequest(_ISelleTixEvents_ParameterInfoRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ParameterInfoRequestDelegate != null && tmp.m_ParameterInfoRequestDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Subscribes the single-parameter data-loop add event. It is a separate field from the plural
	/// AddParametersToDataLoop event, so the two never match each other on removal.
	/// </summary>
	public  void  add_AddParameterToDataLoop(_ISelleTixEvents_AddParameterToDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_AddParameterToDataLoopDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Matches only helpers holding the single-parameter data-loop delegate.
	/// </summary>
	public  void  remove_AddParameterToDataLoop(_ISelleTixEvents_AddParameterToDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_AddParameterToDataLoopDelegate != null && tmp.m_AddParameterToDataLoopDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Subscribes the plural data-loop add event, with its own delegate field on the helper.
	/// </summary>
	public  void  add_AddParametersToDataLoop(_ISelleTixEvents_AddParametersToDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_AddParametersToDataLoopDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Matches only helpers holding the plural data-loop delegate.
	/// </summary>
	public  void  remove_AddParametersToDataLoop(_ISelleTixEvents_AddParametersToDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_AddParametersToDataLoopDelegate != null && tmp.m_AddParametersToDataLoopDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for removing one parameter from the data loop.
	/// </summary>
	public  void  add_RemoveParameterFromDataLoop(_ISelleTixEvents_RemoveParameterFromDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_RemoveParameterFromDataLoopDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on that field.
	/// </summary>
	public  void  remove_RemoveParameterFromDataLoop(_ISelleTixEvents_RemoveParameterFromDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_RemoveParameterFromDataLoopDelegate != null && tmp.m_RemoveParameterFromDataLoopDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the remove-all data-loop event.
	/// </summary>
	public  void  add_RemoveAllParametersFromDataLoop(_ISelleTixEvents_RemoveAllParametersFromDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_RemoveAllParametersFromDataLoopDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the remove-all field.
	/// </summary>
	public  void  remove_RemoveAllParametersFromDataLoop(_ISelleTixEvents_RemoveAllParametersFromDataLoopEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_RemoveAllParametersFromDataLoopDelegate != null && tmp.m_RemoveAllParametersFromDataLoopDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the parameter-selected event.
	/// </summary>
	public  void  add_ParameterSelected(_ISelleTixEvents_ParameterSelectedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_ParameterSelectedDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the parameter-selected field.
	/// </summary>
	public  void  remove_ParameterSelected(_ISelleTixEvents_ParameterSelectedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ParameterSelectedDelegate != null && tmp.m_ParameterSelectedDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the edit-request event.
	/// </summary>
	public  void  add_ParameterEditRequest(_ISelleTixEvents_ParameterEditRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_ParameterEditRequestDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the edit-request field.
	/// </summary>
	public  void  remove_ParameterEditRequest(_ISelleTixEvents_ParameterEditRequestEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ParameterEditRequestDelegate != null && tmp.m_ParameterEditRequestDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the application help event.
	/// </summary>
	public  void  add_ApplicationHelpRequested(_ISelleTixEvents_ApplicationHelpRequestedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_ApplicationHelpRequestedDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the application help field.
	/// </summary>
	public  void  remove_ApplicationHelpRequested(_ISelleTixEvents_ApplicationHelpRequestedEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_ApplicationHelpRequestedDelegate != null && tmp.m_ApplicationHelpRequestedDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same subscribe pattern, for the send-parameter event.
	/// </summary>
	public  void  add_SendParameter(_ISelleTixEvents_SendParameterEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_ConnectionPoint == null)
				Init();
			_ISelleTixEvents_SinkHelper tmp = new _ISelleTixEvents_SinkHelper();
			int tempCookie = 0;
			m_ConnectionPoint.Advise(tmp, out tempCookie);
			tmp.m_dwCookie = tempCookie;
			tmp.m_SendParameterDelegate = h;
			m_aEventSinkHelpers.Add(tmp);
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	/// <summary>
	/// Same unsubscribe pattern, keyed on the send-parameter field. Like the others, it can release
	/// the connection point shared by every event.
	/// </summary>
	public  void  remove_SendParameter(_ISelleTixEvents_SendParameterEventHandler h)
	{
		try
		{
			System.Threading.Monitor.Enter(this);
			if (m_aEventSinkHelpers != null)
			{
				int helperCount = m_aEventSinkHelpers.Count;
				int i = 0;
				if (0 < helperCount)
				{
					do 
					{
						_ISelleTixEvents_SinkHelper tmp = (_ISelleTixEvents_SinkHelper) m_aEventSinkHelpers[i];
						if (tmp.m_SendParameterDelegate != null && tmp.m_SendParameterDelegate.Equals(h) == true)
						{
							m_aEventSinkHelpers.RemoveAt(i);
							m_ConnectionPoint.Unadvise(tmp.m_dwCookie);
							if (helperCount <= 1)
							{
								System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
						i += 1;
					}
					while (i < helperCount);
				}
			}
		}
		finally
		{
			System.Threading.Monitor.Exit(this);
		}
	}
	
	/// <summary>
	/// Only stores the container. No connection point is looked up until the first add_ call, so
	/// constructing the provider makes no COM call beyond the cast.
	/// </summary>
	public _ISelleTixEvents_EventProvider(System.Object container)
	{
		// The cast throws InvalidCastException at construction if the object does not implement
		// IConnectionPointContainer, so a bad container fails here rather than at the first
		// subscription.
		m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) container;
	}
	
	/// <summary>
	/// Runs the Finalize cleanup directly, then tells the garbage collector to skip the finalizer
	/// so that cleanup does not run a second time.
	/// </summary>
	public void  Dispose()
	{
		Finalize();
		System.GC.SuppressFinalize(this);
	}
}
}
