/*
 * Pairs a client id with the time it was last seen; Time defaults to construction time.
 */
using System;
using System.Runtime.Serialization;

namespace FenveZa.DatabaseServices
{
    [DataContract]
    public class ClientIdentifier
    {
        [DataMember]
        internal string Id = string.Empty;
        [DataMember]
        public DateTime Time = DateTime.Now;

        public ClientIdentifier()
        {
        }
    }
}
