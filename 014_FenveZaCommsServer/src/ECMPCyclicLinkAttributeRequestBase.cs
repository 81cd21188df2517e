using System.Collections.ObjectModel;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// The base cyclic link attribute request message that is used for read or write cyclic link attribute
    /// messages
    /// </summary>
    public abstract class ECMPCyclicLinkAttributeRequestBase : ECMPCyclicLinkDirectionalRequestBase
    {
        /// <summary>
        /// Link number and direction go to the directional base; derived read and write requests
        /// set Attributes.
        /// </summary>
        protected ECMPCyclicLinkAttributeRequestBase (int cyclicLinkNumber, T_CYCLIC_LINK_LINK_DIRECTION linkDirection)
            : base (cyclicLinkNumber, linkDirection)
        { }

        /// <summary>
        /// the attributes that associated
        /// with the message (either on read or write)
        /// </summary>
        public virtual Collection<T_CYCLIC_LINK_ATTRIBUTE> Attributes { get; protected set; }
    }
}
