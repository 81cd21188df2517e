/*
 * Turns callbacks from the ValsaLia._ISelleTixEvents COM interface into .NET events raised on an
 * AxSelleTix control. Each callback packs its arguments into a small event-object class, or a
 * plain EventArgs when it has none. It then calls the matching Raise method on the parent control,
 * which it also passes as sender. Two callbacks, ParameterValueRequest and ParameterWriteRequest,
 * return an enmParameterStatus; for those, the status from the Raise call goes back to the COM
 * caller. For the value request, fields a handler writes on the event object are copied into the
 * out parameters after raising. The delegates at the end give handler signatures for the events
 * that carry an argument object.
 */
using System;
using System.Runtime.InteropServices;

namespace AxValsaLia
{


    //
    //Support classes for event raising
    //

    public class _ISelleTixEvents_ParameterValueRequestEvent
    {
        /// <summary>
        /// The constructor fills menu, parameter and immediate from the callback, so these are
        /// inputs a handler reads.
        /// </summary>
        public int menu;
        public int parameter;
        public bool immediate;
        /// <summary>
        /// The constructor never assigns value or dpos, so both start at 0. ParameterValueRequest
        /// copies them into its out parameters after the Raise call, so whatever a handler stores
        /// here is returned to the caller. If no handler writes them, the caller gets 0 for each.
        /// </summary>
        public int value;
        public System.UInt16 dpos;

        public _ISelleTixEvents_ParameterValueRequestEvent(int menu, int parameter, bool immediate)
        {
            this.menu = menu;
            this.parameter = parameter;
            this.immediate = immediate;
        }

    }

    public class _ISelleTixEvents_ParameterWriteRequestEvent
    {
        public int menu;
        public int parameter;
        /// <summary>
        /// Unlike the value request, this value is a long, and all four fields are inputs. Nothing
        /// on this object is read back after raising.
        /// </summary>
        public long value;
        public System.UInt16 dpos;

        public _ISelleTixEvents_ParameterWriteRequestEvent(int menu, int parameter, long value, System.UInt16 dpos)
        {
            this.menu = menu;
            this.parameter = parameter;
            this.value = value;
            this.dpos = dpos;
        }
    }

    public class _ISelleTixEvents_ParameterHelpRequestedEvent
    {
        public int menu;
        public int parameter;

        public _ISelleTixEvents_ParameterHelpRequestedEvent(int menu, int parameter)
        {
            this.menu = menu;
            this.parameter = parameter;
        }
    }

    public class _ISelleTixEvents_ParameterInfoRequestEvent
    {
        /// <summary>
        /// The field refers to the same array object passed to the constructor; no copy is made at
        /// this point.
        /// </summary>
        public System.Array parameterNumbers;
        public ValsaLia.enmParameterInfoRequestFlags flags;

        public _ISelleTixEvents_ParameterInfoRequestEvent(System.Array parameterNumbers, ValsaLia.enmParameterInfoRequestFlags flags)
        {
            this.parameterNumbers = parameterNumbers;
            this.flags = flags;
        }
    }

    public class _ISelleTixEvents_AddParameterToDataLoopEvent
    {
        public int menu;
        public int parameter;

        public _ISelleTixEvents_AddParameterToDataLoopEvent(int menu, int parameter)
        {
            this.menu = menu;
            this.parameter = parameter;
        }
    }

    public class _ISelleTixEvents_AddParametersToDataLoopEvent
    {
        public System.Array parameterNumbers;

        public _ISelleTixEvents_AddParametersToDataLoopEvent(System.Array parameterNumbers)
        {
            this.parameterNumbers = parameterNumbers;
        }
    }

    public class _ISelleTixEvents_RemoveParameterFromDataLoopEvent
    {
        public int menu;
        public int parameter;

        public _ISelleTixEvents_RemoveParameterFromDataLoopEvent(int menu, int parameter)
        {
            this.menu = menu;
            this.parameter = parameter;
        }
    }

    public class _ISelleTixEvents_ParameterSelectedEvent
    {
        public int menu;
        public int parameter;

        public _ISelleTixEvents_ParameterSelectedEvent(int menu, int parameter)
        {
            this.menu = menu;
            this.parameter = parameter;
        }
    }

    public class _ISelleTixEvents_ParameterEditRequestEvent
    {
        public int menu;
        public int parameter;

        public _ISelleTixEvents_ParameterEditRequestEvent(int menu, int parameter)
        {
            this.menu = menu;
            this.parameter = parameter;
        }
    }

    public class _ISelleTixEvents_SendParameterEvent
    {
        public int menu;
        public int parameter;

        public _ISelleTixEvents_SendParameterEvent(int menu, int parameter)
        {
            this.menu = menu;
            this.parameter = parameter;
        }
    }

    //
    //Event multicaster
    //

    [ClassInterface(ClassInterfaceType.None)]
    public class AxSelleTixEventMulticaster : ValsaLia._ISelleTixEvents
    {

        /// <summary>
        /// The control that every callback is forwarded to and reported as sender. It is set once
        /// by the constructor and never checked, so with a null parent each callback throws
        /// NullReferenceException.
        /// </summary>
        private AxSelleTix parent;

        public AxSelleTixEventMulticaster(AxSelleTix parent)
        {
            this.parent = parent;
        }

        virtual public void DiagramChanged()
        {
            // Callbacks with no arguments create a new plain EventArgs on each call, so handlers
            // receive no data beyond the sender.
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnDiagramChanged(parent, e);
        }

        virtual public void ZoomLevelChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnZoomLevelChanged(parent, e);
        }

        virtual public ValsaLia.enmParameterStatus ParameterValueRequest(int menu, int parameter, bool immediate, out int value, out System.UInt16 dpos)
        {
            // Only the three inputs are set here. The value and dpos fields stay 0 until a handler
            // assigns them.
            _ISelleTixEvents_ParameterValueRequestEvent e = new _ISelleTixEvents_ParameterValueRequestEvent(menu, parameter, immediate);
            // Raising must come before reading e.value and e.dpos, because handlers fill those
            // fields during this call. The returned status is kept and passed back unchanged.
            ValsaLia.enmParameterStatus p = parent.RaiseOnParameterValueRequest(parent, e);
            // Example: if a handler sets e.value to 42 and e.dpos to 2, the caller's out value
            // becomes 42 and dpos becomes 2. If the fields were read before raising, the caller
            // would always get 0 and 0.
            value = e.value;
            dpos = e.dpos;
            return p;
        }

        virtual public ValsaLia.enmParameterStatus ParameterWriteRequest(int menu, int parameter, long value, System.UInt16 dpos)
        {
            _ISelleTixEvents_ParameterWriteRequestEvent e = new _ISelleTixEvents_ParameterWriteRequestEvent(menu, parameter, value, dpos);
            // The only result of this request is the status from the Raise call. Changes a handler
            // makes to the event object's fields are not passed back to the caller.
            ValsaLia.enmParameterStatus p = parent.RaiseOnParameterWriteRequest(parent, e);
            return p;
        }

        virtual public void ParameterHelpRequested(int menu, int parameter)
        {
            _ISelleTixEvents_ParameterHelpRequestedEvent e = new _ISelleTixEvents_ParameterHelpRequestedEvent(menu, parameter);
            // Help, selection, edit and send callbacks all follow the same pattern. Menu and
            // parameter are wrapped unchanged, and nothing is returned to the COM side.
            parent.RaiseOnParameterHelpRequested(parent, e);
        }

        virtual public void ParameterInfoRequest(System.Array parameterNumbers, ValsaLia.enmParameterInfoRequestFlags flags)
        {
            // The array and the flags are passed through as received; this method does not check
            // their length or contents.
            _ISelleTixEvents_ParameterInfoRequestEvent e = new _ISelleTixEvents_ParameterInfoRequestEvent(parameterNumbers, flags);
            parent.RaiseOnParameterInfoRequest(parent, e);
        }

        virtual public void AddParameterToDataLoop(int menu, int parameter)
        {
            _ISelleTixEvents_AddParameterToDataLoopEvent e = new _ISelleTixEvents_AddParameterToDataLoopEvent(menu, parameter);
            parent.RaiseOnAddParameterToDataLoop(parent, e);
        }

        virtual public void AddParametersToDataLoop(System.Array parameterNumbers)
        {
            // This is the array counterpart of AddParameterToDataLoop. The array goes to handlers
            // as received, with no validation or per-element raising here.
            _ISelleTixEvents_AddParametersToDataLoopEvent e = new _ISelleTixEvents_AddParametersToDataLoopEvent(parameterNumbers);
            parent.RaiseOnAddParametersToDataLoop(parent, e);
        }

        virtual public void RemoveParameterFromDataLoop(int menu, int parameter)
        {
            _ISelleTixEvents_RemoveParameterFromDataLoopEvent e = new _ISelleTixEvents_RemoveParameterFromDataLoopEvent(menu, parameter);
            parent.RaiseOnRemoveParameterFromDataLoop(parent, e);
        }

        virtual public void RemoveAllParametersFromDataLoop()
        {
            System.EventArgs e = new System.EventArgs();
            // Clearing the data loop has no arguments, so a plain EventArgs is raised, the same as
            // the diagram, zoom and application help callbacks.
            parent.RaiseOnRemoveAllParametersFromDataLoop(parent, e);
        }

        virtual public void ParameterSelected(int menu, int parameter)
        {
            _ISelleTixEvents_ParameterSelectedEvent e = new _ISelleTixEvents_ParameterSelectedEvent(menu, parameter);
            parent.RaiseOnParameterSelected(parent, e);
        }

        virtual public void ParameterEditRequest(int menu, int parameter)
        {
            _ISelleTixEvents_ParameterEditRequestEvent e = new _ISelleTixEvents_ParameterEditRequestEvent(menu, parameter);
            parent.RaiseOnParameterEditRequest(parent, e);
        }

        virtual public void ApplicationHelpRequested()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnApplicationHelpRequested(parent, e);
        }

        virtual public void SendParameter(int menu, int parameter)
        {
            _ISelleTixEvents_SendParameterEvent e = new _ISelleTixEvents_SendParameterEvent(menu, parameter);
            // This is the last forwarding callback. Like the others, it returns only after the
            // parent's Raise method returns.
            parent.RaiseOnSendParameter(parent, e);
        }
    }

    //
    //Event delegates
    //

    public delegate void _ISelleTixEvents_AddParameterToDataLoopEventHandler(object sender, _ISelleTixEvents_AddParameterToDataLoopEvent e);

    public delegate void _ISelleTixEvents_AddParametersToDataLoopEventHandler(object sender, _ISelleTixEvents_AddParametersToDataLoopEvent e);

    public delegate void _ISelleTixEvents_ParameterEditRequestEventHandler(object sender, _ISelleTixEvents_ParameterEditRequestEvent e);

    public delegate void _ISelleTixEvents_ParameterHelpRequestedEventHandler(object sender, _ISelleTixEvents_ParameterHelpRequestedEvent e);

    public delegate void _ISelleTixEvents_ParameterInfoRequestEventHandler(object sender, _ISelleTixEvents_ParameterInfoRequestEvent e);

    public delegate void _ISelleTixEvents_ParameterSelectedEventHandler(object sender, _ISelleTixEvents_ParameterSelectedEvent e);

    /// <summary>
    /// These two delegates are the only ones here with a return type. Their enmParameterStatus
    /// result type matches what RaiseOnParameterValueRequest and RaiseOnParameterWriteRequest
    /// return to the multicaster.
    /// </summary>
    public delegate ValsaLia.enmParameterStatus _ISelleTixEvents_ParameterValueRequestEventHandler(object sender, _ISelleTixEvents_ParameterValueRequestEvent e);

    public delegate ValsaLia.enmParameterStatus _ISelleTixEvents_ParameterWriteRequestEventHandler(object sender, _ISelleTixEvents_ParameterWriteRequestEvent e);

    public delegate void _ISelleTixEvents_RemoveParameterFromDataLoopEventHandler(object sender, _ISelleTixEvents_RemoveParameterFromDataLoopEvent e);

    public delegate void _ISelleTixEvents_SendParameterEventHandler(object sender, _ISelleTixEvents_SendParameterEvent e);
}
