using System;
namespace FenveZa.CommsServer
{

    /// <summary>
    /// Event data passed to subscribers when a looped parameter has been updated
    /// </summary>
    public sealed class ParameterUpdatedEventArgs : EventArgs
    {
        // constructors
        /// <summary>
        /// Default constructor for ParameterUpdatedEventArgs
        /// </summary>
        /// <param name="address">The address of the node</param>
        /// <param name="parameterOK">True if the parameter was read ok</param>
        /// <param name="parameter">The parameter and its value</param>
        /// <param name="tag">The tag supplied by the user</param>
        /// <param name="timeStamp">The time of the update</param>
        /// <param name="status">The access status of the parameter</param>
        public ParameterUpdatedEventArgs(Connection.CommsAddress address, bool parameterOK, ParameterIDAndValueAndDPs parameter, object tag, DateTime timeStamp, T_PARAMETER_ACCESS_STATUS status)
        {
            // These values are copied from the loop at the time of the update. Parameter is the
            // loop's own object and not a snapshot, so later reads may change what it holds.
            this.Address = address;
            // Ok is true only for a good read. After a node failure it reflects the OK statuses of
            // the parameter, which a failure status never counts among.
            this.Ok = parameterOK;
            this.Parameter = parameter;
            this.Tag = tag;
            this.TimeStamp = timeStamp;
            this.Status = status;
        }


        // properties
        /// <summary>The ok value, true if ok, false if not.</summary>
        public bool Ok
        {
            get;
            private set;
        }

        /// <summary>The parameter.</summary>
        public ParameterIDAndValueAndDPs Parameter
        {
            get;
            private set;
        }

        /// <summary>The status.</summary>
        public T_PARAMETER_ACCESS_STATUS Status
        {
            get;
            private set;
        }

        /// <summary>The address.</summary>
        public Connection.CommsAddress Address
        {
            get;
            private set;
        }

        /// <summary>The timestamp.</summary>
        public DateTime TimeStamp
        {
            get;
            private set;
        }

        /// <summary>The tag.</summary>
        public object Tag
        {
            // The tag is the same object the user supplied when subscribing, passed back by
            // reference so the caller can identify its subscription.
            get;
            private set;
        }

    }
}
