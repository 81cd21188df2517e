/*
 * Tracks which client ids were active recently, in one static list shared by every instance and
 * guarded by a static lock. UpdateClientReference records activity, and GetClientReferences drops
 * stale entries before returning a snapshot.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.DatabaseServices
{
    public class ClientReference:IClientReference
    {
        const int MaximumMinutesSinceLastActive = 20;
        static object _objectLock;

        static List<ClientIdentifier> _clientReferences;

        internal ClientReference()
        {
            if (_objectLock == null)
            {
                _objectLock = new object();
            }
            if (_clientReferences == null)
            {
                _clientReferences = new List<ClientIdentifier>();
            }
        }
        /// <summary>
        /// Ids are matched by exact string equality in a linear search. A known id gets its time
        /// refreshed and an unknown one is appended, so the list holds each id once.
        /// </summary>
        public void UpdateClientReference(string id)
        {
            lock (_objectLock)
            {
                bool found = false;
                foreach(ClientIdentifier c in _clientReferences)
                {
                    if(c.Id == id)
                    {
                        c.Time = DateTime.Now;
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    ClientIdentifier c = new ClientIdentifier() { Time = DateTime.Now, Id = id };
                    _clientReferences.Add(c);
                }
            }
        }

        public IEnumerable<ClientIdentifier> GetClientReferences()
        {
            lock (_objectLock)
            {
                DateTime now = DateTime.Now;
                // Walking backwards keeps RemoveAt from shifting entries that have not been
                // visited yet. An entry last updated exactly 20 minutes ago is removed; one
                // updated 19.9 minutes ago is kept.
                for (int index = _clientReferences.Count - 1; index >= 0; index--)
                {
                    ClientIdentifier c = _clientReferences[index];
                    if (now.Subtract(c.Time).TotalMinutes >= MaximumMinutesSinceLastActive)
                    {
                        _clientReferences.RemoveAt(index);
                    }
                }
                // This returns a copy of the shared list, taken inside the lock.
                return new List<ClientIdentifier>(_clientReferences);
            }
        }
    }
}
