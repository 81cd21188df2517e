using System;
using System.Linq;
using System.Threading;

using FenveZa.Connection;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class to encapsulate, for each application requesting data, the ability to
    /// read or write data comms.
    /// </summary>
    public class DataLoopUser : IDisposable
    {
        /// <summary>
        /// Each user captures the synchronization context of the thread that constructs it, so
        /// update events are raised on that thread, typically the UI thread when built from a form.
        /// </summary>
        public DataLoopUser()
        {
            PortManager.Initialise();
            // With no current context (for example a thread-pool or console thread), a plain
            // SynchronizationContext is used, whose Post runs the callback on the thread pool
            // rather than on the creating thread.
            _context = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>
        /// Stops the data-loop associated with this user and consequently communication ceases.
        /// </summary>
        public void Stop()
        {
            // Calling Stop more than once, or before Go, does nothing because the loop reference
            // is cleared after release.
            if (mLoop != null)
            {
                // This user's parameters are removed from the loop before the loop is released, so
                // no further updates are queued for this user.
                mLoop.RemoveUserForParameter(this);
                PortManager.ReleaseLoop(mLoop);
                mLoop = null;
            }
        }
        /// <summary>
        /// Creates and initialises a data-loop for this user.
        /// </summary>
        /// <param name="TheProtocol">The protocol for the comms connection.</param>
        /// <returns>Comms status e.g. T_STATUS.CONNECTED.</returns>
        public T_STATUS Go(Protocol TheProtocol)
        {
            // Any loop already held is released first, so calling Go twice never leaves an earlier
            // loop referenced by this user.
            Stop();
            // The loop may be null if the protocol could not be connected; IsActive and the Add
            // and Remove methods then report false.
            mLoop = PortManager.LoopForProtocol(TheProtocol, out var Status);
            return Status;
        }

        /// <summary>
        /// Signifies whether a loop is running or not.
        /// </summary>
        public bool IsActive => mLoop != null;

        /// <summary>
        /// Adds a new Parameter to poll for.
        /// </summary>
        /// <param name="address">Comms address to add, e.g. CommsAddress.SLOT(address);</param>
        /// <param name="menu">Menu number of parameter.</param>
        /// <param name="parameter">Parameter number within menu.</param>
        /// <param name="tag">Opaque object that is returned to user when ParameterUpdated event raised.</param>
        /// <returns>True if parameter added successfully.</returns>
        /// <remarks>Parameter will be polled for at the next available opportunity.</remarks>
        public bool AddParameter(CommsAddress address, int menu, int parameter, object tag)
        {
            return AddParameter(address, new ParameterID(menu, parameter), tag);
        }

        /// <summary>
        /// Adds a new Parameter to poll for.
        /// </summary>
        /// <param name="Address">Drive to view.</param>
        /// <param name="Parameter">Identity of the Parameter to view.</param>
        /// <returns>True if added successfully.</returns>
        /// <remarks>Parameter will be polled for at the next available opportunity.</remarks>
        public bool AddParameter(CommsAddress Address, ParameterID Parameter)
        {
            // Returns false without polling when Go has not been called or Stop has been called.
            return (mLoop != null) && mLoop.AddParameter(this, Address, Parameter, null);
        }

        /// <summary>
        /// Adds a new Parameter to poll for.
        /// </summary>
        /// <param name="address">Drive to view.</param>
        /// <param name="parameter">Identity of the Parameter to view.</param>
        /// <param name="tag">Opaque object that is returned to user when ParameterUpdated event raised.</param>
        /// <returns>True if added successfully.</returns>
        /// <remarks>Parameter will be polled for at the next available opportunity.</remarks>
        public bool AddParameter(CommsAddress address, ParameterID parameter, object tag)
        {
            return (mLoop != null) && mLoop.AddParameter(this, address, parameter, tag);
        }

        /// <summary>
        /// Removes the parameter from poll-list.
        /// </summary>
        /// <param name="Address">Address of drive on which parameter exists.</param>
        /// <param name="Parameter">Identify of parameter to remove from poll.</param>
        /// <returns>True if parameter successfully removed. False if nothing to remove for this user.</returns>
        public bool RemoveParameter(CommsAddress Address, ParameterID Parameter)
        {
            // Returns true whenever a loop exists, even if this user never added the parameter.
            if (mLoop == null)
            {
                return false;
            }
            mLoop.RemoveUserForParameter(this, Address, Parameter);
            return true;
        }
        
        /// <summary>
        /// Removes the parameter from poll-list.
        /// </summary>
        /// <param name="address">Address of drive on which parameter exists.</param>
        /// <param name="menu">Menu number of parameter to stop polling (removing from poll list).</param>
        /// <param name="parameter">Parameter number with menu.</param>
        /// <returns>True if parameter successfully removed. False if nothing to remove for this user.</returns>
        public bool RemoveParameter(CommsAddress address, int menu, int parameter)
        {
            return RemoveParameter(address, new ParameterID(menu, parameter));
        }

        /// <summary>
        /// Removes all the parameters with the specified Tag object.
        /// </summary>
        /// <param name="tag">Tag to use to identify parameters for removal. See <see cref="Tag"/>.
        /// See also <seealso cref="AddParameter(CommsAddress, ParameterID, object)"/>.</param>
        /// <returns>True if any parameters found with the given tag and thereby removed.</returns>
        public bool RemoveParametersWithTag(object tag)
        {
            return (mLoop != null) && mLoop.RemoveUserForParametersWithTag(this, tag);
        }
        
        /// <summary>
        /// Overrides the preconfigured maximum number of parameters that can be requested in a single comms request.
        /// Overriding to a maximum of 0 will mean the preconfigured maximum will be used.
        /// </summary>
        /// <param name="address">The slot comms address for which to override.</param>
        /// <param name="maxPerRequest">The maximum number per request.</param>
        public void SetMaximumNumberOfParametersPerRequest(CommsAddress address, int maxPerRequest)
        {
            // Ignored when no loop is running; the override is not remembered for a later Go.
            mLoop?.SetMaximumNumberOfParametersPerRequest(this, address, maxPerRequest);
        }

        /// <summary>
        /// Delegate used for the ParameterUpdated event.
        /// </summary>
        /// <param name="User">The DataLoopUser to which the event applies.</param>
        /// <param name="ParameterOK">Signifies whether the polling request succeeded, i.e. whether Parameter was found or not.</param>
        /// <param name="Parameter">The parameter that was polled for.</param>
        [Obsolete("This delegate should no longer be used. Instead use the ParameterValueUpdate event.")]
        public delegate void ParameterUpdatedHandler(DataLoopUser User, bool ParameterOK, ParameterIDAndValueAndDPs Parameter);
        /// <summary>
        /// Event raised whenever a property polled for is updated.
        /// </summary>
        [Obsolete("Please use the ParameterValueUpdate event.")]
        public event ParameterUpdatedHandler ParameterUpdated;

        /// <summary>
        /// Delegate used for the ParameterWithAddressUpdated event.
        /// </summary>
        /// <param name="User">The DataLoopUser to which the event applies.</param>
        /// <param name="Address">The address of the drive on which the event occured.</param>
        /// <param name="ParameterOK">Signifies whether the polling request succeeded, i.e. whether Parameter was found or not.</param>
        /// <param name="Parameter">Parameter that was polled for.</param>
        /// <param name="Tag">The object used to tag with when the parameter was added requests to comms. See <see cref="AddParameter(CommsAddress, ParameterID, object)"/></param>
        [Obsolete("This delegate should no longer be used. Instead use the ParameterValueUpdate event.")]
        public delegate void ParameterWithAddressUpdatedHandler(DataLoopUser User, CommsAddress Address, bool ParameterOK, ParameterIDAndValueAndDPs Parameter, Object Tag);

        /// <summary>
        /// Event raised whenever a property polled for is updated, and includes the address of the source of the update.
        /// </summary>
        [Obsolete("Please use the ParameterValueUpdate event.")]
        public event ParameterWithAddressUpdatedHandler ParameterWithAddressUpdated;

        /// <summary>
        /// Event raised whenever a parameter polled for is updated, join source and whether the update was succesful.
        /// </summary>
        public event EventHandler<ParameterUpdatedEventArgs> ParameterValueUpdated;

        /// <summary>
        /// Called from the data-loop thread; the arguments are boxed into an array and posted so
        /// that handlers never run on the comms thread.
        /// </summary>
        internal void InternalLoopParameterUpdated(CommsAddress Address, 
            bool ParameterOK, 
            ParameterIDAndValueAndDPs Parameter, 
            Object Tag,
            DateTime timestamp, 
            T_PARAMETER_ACCESS_STATUS status)
        {
            // Post is asynchronous, so an update may still arrive after Stop if it was posted
            // before the user was removed.
            _context.Post(OnParameterUpdated, new object[]{ Address, ParameterOK, Parameter, Tag, timestamp, status });
        }

        /// <summary>
        /// The array order here must match the order packed in InternalLoopParameterUpdated.
        /// </summary>
        private void OnParameterUpdated(object state)
        {
            var Address = (CommsAddress)((object[])state)[0];
            var ParameterOK = (bool)((object[])state)[1];
            var Parameter = (ParameterIDAndValueAndDPs)((object[])state)[2];
            var Tag = ((object[])state)[3];
            var timestamp = (DateTime)((object[])state)[4];
            var status = (T_PARAMETER_ACCESS_STATUS)((object[])state)[5];

            var eventHandler = ParameterValueUpdated;
            // Once any handler is attached to ParameterValueUpdated, the obsolete events are no
            // longer raised at all, even if they also have subscribers.
            if (eventHandler != null)
            {
                var updatedArgs = new ParameterUpdatedEventArgs(Address, ParameterOK, Parameter, Tag, timestamp, status);
                eventHandler.Invoke(this, updatedArgs);
            }
            else
            {
                // New event not used, fall back to old events
                ParameterUpdatedHandler handler = ParameterUpdated;
                if (handler != null) handler(this, ParameterOK, Parameter);

                ParameterWithAddressUpdatedHandler handler2 = ParameterWithAddressUpdated;
                if (handler2 != null) handler2(this, Address, ParameterOK, Parameter, Tag);
            }

        }
        
        /// <summary>
        /// Dispose only stops the loop; it does not detach event subscribers.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
        
        private DataLoop mLoop; // Data loop associated with this user
        private SynchronizationContext _context;
    }
}
