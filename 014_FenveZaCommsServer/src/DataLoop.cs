/*
 * Polls registered parameters on a set of comms addresses in a round robin and pushes each result
 * to the users that asked for it. Callers add or remove parameters per user and address, and those
 * calls edit a list of LoopNode objects; each LoopNode holds a LoopParameterList that keeps
 * parameters grouped by addressing scheme. A BackgroundWorker keeps at most one ReadWithType
 * request in flight. It builds a batch from the current node, waits for the async Response event
 * to fill a one-slot response mailbox, then applies the values and builds the next batch. The node
 * list and the mailbox share one lock on mLoopNodes, and every state change releases the semaphore
 * so the worker wakes at once rather than waiting out its timeout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Connection;
using NLog;

namespace FenveZa.CommsServer
{
    internal class DataLoop : IDisposable
    {
        /// <summary>
        /// The nodes polled by the worker; this list is also the lock object for the response
        /// mailbox fields below, so every access to either must hold lock(mLoopNodes).
        /// </summary>
        private List<LoopNode> mLoopNodes = new List<LoopNode>();
        private BackgroundWorker mWorker;
        /// <summary>
        /// Per-address batch sizes set through SetMaximumNumberOfParametersPerRequest; kept apart
        /// from the nodes so a node removed when it runs out of parameters gets the same size back
        /// when GetNode recreates it.
        /// </summary>
        private readonly Dictionary<CommsAddress, int> mMaxParametersPerRequestForNode = new Dictionary<CommsAddress, int>();

        // released to wake the worker thread
        private SimpleSemaphore mSemaphore = new SimpleSemaphore();

        /// <summary>
        /// A one-slot mailbox: SetResponse fills these three fields from the async response handler
        /// and GetResponse empties them on the worker thread.
        /// </summary>
        private ECMPReadWithTypeResponse mResponse;            // the parameter response information returned
        private T_RESPONSE_STATUS mResponseStatus = T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
        /// <summary>
        /// Set by SetResponse and cleared by GetResponse; it, not a null response, marks that a
        /// result is waiting, because failed responses are stored as null.
        /// </summary>
        private bool mResponseAvailable;

        private ASynchronousCommsUser mASyncUser = new ASynchronousCommsUser(); // used to request the values
        public const int DefaultParametersPerRequest = 10;

        /// <summary>
        /// Resets the stored response and status to their failed defaults under the lock; the
        /// availability flag is left as it is.
        /// </summary>
        private void ClearResponse()
        {
            lock (mLoopNodes)
            {
                this.mResponse = null;
                this.mResponseStatus = T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;
            }
        }

        /// <summary>
        /// Stores a result and marks it available; a second call before the worker reads the first
        /// overwrites it.
        /// </summary>
        private void SetResponse(ECMPReadWithTypeResponse theResponse, T_RESPONSE_STATUS theResponseStatus)
        {
            lock (mLoopNodes)
            {
                this.mResponse = theResponse;
                this.mResponseStatus = theResponseStatus;
                this.mResponseAvailable = true;
            }
        }

        /// <summary>
        /// Looks a node up by address with CommsAddress.Equals, in a linear scan. It does not lock,
        /// so callers must already hold lock(mLoopNodes).
        /// </summary>
        private LoopNode GetNode(CommsAddress address, bool add = false)
        {
            if (mLoopNodes == null)
            {
                return null;
            }

            foreach (LoopNode loopNode in this.mLoopNodes)
            {
                if (loopNode.Address.Equals(address))
                {
                    return loopNode;
                }
            }

            // With add set, an unknown address gets a new node appended to the end of the round
            // robin; a stored batch size for that address replaces the default of 10.
            if (add)
            {
                var newLoopNode = new LoopNode(address);
                this.mLoopNodes.Add(newLoopNode);



                int maxParams;
                if (this.mMaxParametersPerRequestForNode.TryGetValue(address, out maxParams))
                {
                    newLoopNode.ParametersPerRequest = maxParams;
                }
                return newLoopNode;
            }
            return null;
        }

        /// <summary>
        /// Takes the waiting result out of the mailbox and returns true, or returns false with a
        /// zero-tick time stamp when nothing is waiting. A null response gets DateTime.Now as its
        /// time stamp.
        /// </summary>
        private bool GetResponse(out ECMPReadWithTypeResponse theResponse, out T_RESPONSE_STATUS theResponseStatus, out DateTime timeStamp)
        {
            bool result = false;
            theResponse = null;
            theResponseStatus = T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE;

            lock (mLoopNodes)
            {
                if (this.mResponseAvailable)
                {
                    theResponse = this.mResponse;
                    theResponseStatus = this.mResponseStatus;
                    timeStamp = theResponse != null ? theResponse.TimeStamp : DateTime.Now;

                    this.mResponseAvailable = false;
                    result = true;
                }
                else
                {
                    timeStamp = new DateTime(0);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets each listed parameter to FAIL_READ, which LoopParameter.OK does not count as OK. On
        /// the next good read the OK flag flips, so IndicateGoodParameter notifies every user even
        /// if the value is unchanged. Null or empty input does nothing and does not wake the
        /// worker.
        /// </summary>
        public void InvalidateLoopParameters(CommsAddress Address, List<ParameterIDAndValueAndDPs> Parameters)
        {
            if (Address != null && Parameters != null && Parameters.Count != 0)
            {
                lock (mLoopNodes)
                {
                    var invalidateLoopNode = GetNode(Address);
                    if (invalidateLoopNode != null)
                    {
                        foreach (var param in Parameters)
                        {
                            invalidateLoopNode.InvalidateParameter(param.ParameterID);
                        }
                    }
                }
                KickWorker();
            }
        }

        /// <summary>
        /// Registers a user for a parameter on an address and creates the node if needed. The
        /// parameter is invalidated straight away so its first good read reaches the user, and the
        /// worker is woken to start polling it. Returns false only for a null user.
        /// </summary>
        public bool AddParameter(DataLoopUser loopUser, CommsAddress address, ParameterID theParameter, object Tag)
        {
            if (loopUser == null)
            {
                return false;
            }
            bool result;

            lock (mLoopNodes)
            {
                var loopNode = GetNode(address, true);
                result = loopNode.AddParameter(loopUser, theParameter, Tag);
                // Also covers a parameter that already existed: the new user is still told of the
                // next read, because the status change forces a notification.
                loopNode.InvalidateParameter(theParameter);
            }

            KickWorker();

            return result;
        }

        /// <summary>
        /// Drops one user from one parameter. A node left with no parameters is removed from the
        /// round robin, but its stored batch size stays in mMaxParametersPerRequestForNode.
        /// </summary>
        public void RemoveUserForParameter(DataLoopUser loopUser, CommsAddress address, ParameterID theParameter)
        {
            if (loopUser == null)
            {
                return;
            }

            lock (mLoopNodes)
            {
                LoopNode node = GetNode(address);
                if (node != null)
                {
                    node.RemoveUserForParameter(loopUser, theParameter);
                    if (node.Parameters.Count == 0)
                    {
                        mLoopNodes.Remove(node);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the user from every parameter whose stored tag is the same object as the given
        /// tag; LoopNode compares tags with ==, so for object this is reference equality. Returns
        /// false only for null arguments and true otherwise, whether or not anything matched.
        /// </summary>
        public bool RemoveUserForParametersWithTag(DataLoopUser loopUser, object tag)
        {
            if (loopUser == null || tag == null)
            {
                return false;
            }

            lock (mLoopNodes)
            {
                // Empty nodes are collected first and removed after the loop, because removing
                // from mLoopNodes inside the foreach would invalidate its enumerator.
                List<LoopNode> deadNodes = new List<LoopNode>();
                foreach (LoopNode node in mLoopNodes)
                {
                    node.RemoveUserForParametersWithTag(loopUser, tag);
                    if (node.Parameters.Count == 0)
                    {
                        deadNodes.Add(node);
                    }
                }

                foreach (LoopNode node in deadNodes)
                {
                    mLoopNodes.Remove(node);
                }
            }
            return true;
        }

        /// <summary>
        /// Drops the user from every parameter on every node and prunes nodes that become empty, in
        /// the same two passes as the tag variant.
        /// </summary>
        public void RemoveUserForParameter(DataLoopUser loopUser)
        {
            if (loopUser == null)
            {
                return;
            }

            lock (mLoopNodes)
            {
                List<LoopNode> deadNodes = new List<LoopNode>();
                foreach (LoopNode node in mLoopNodes)
                {
                    node.RemoveUserForAllParameters(loopUser);
                    if (node.Parameters.Count == 0)
                    {
                        deadNodes.Add(node);
                    }
                }

                foreach (LoopNode node in deadNodes)
                {
                    mLoopNodes.Remove(node);
                }
            }
        }

        /// <summary>
        /// Values outside 0 to 100 and a null user are ignored silently. Zero means the default of
        /// 10. The size applies to the existing node at once and is remembered for the address in
        /// case the node is created later. ProcessReceive can still lower it later.
        /// </summary>
        public void SetMaximumNumberOfParametersPerRequest(DataLoopUser loopUser, CommsAddress address, int maxParametersPerRequest)
        {
            if (loopUser == null || maxParametersPerRequest < 0 || maxParametersPerRequest > 100)
            {
                return;
            }
            if (maxParametersPerRequest == 0)
            {
                maxParametersPerRequest = DefaultParametersPerRequest;
            }

            lock (mLoopNodes)
            {
                LoopNode node = GetNode(address);
                if (node != null)
                {
                    node.ParametersPerRequest = maxParametersPerRequest;
                }
                mMaxParametersPerRequestForNode[address] = maxParametersPerRequest;
            }
        }

        /// <summary>
        /// Empties every node's parameter list and then the node list. Stored batch sizes are kept,
        /// and no user is notified.
        /// </summary>
        public void ClearLoop()
        {
            lock (mLoopNodes)
            {
                foreach (LoopNode node in mLoopNodes)
                {
                    node.Parameters.Clear();
                }
                this.mLoopNodes.Clear();
            }
        }

        /// <summary>
        /// Starts the async comms user on the protocol and hands its status back to the caller. The
        /// worker is started whatever that status is.
        /// </summary>
        public DataLoop(Protocol theProtocol, out T_STATUS status)
        {
            // connect to drive for the conversation
            status = this.mASyncUser.Go(theProtocol);

            if (this.mWorker == null)
            {
                // The handler is attached before the worker starts, so a response to the worker's
                // first request always has a handler to reach.
                this.mASyncUser.Response += this.mASyncUser_Response;

                this.mWorker = new BackgroundWorker();
                this.mWorker.WorkerSupportsCancellation = true;
                this.mWorker.DoWork += this.mWorker_DoWork;
                this.mWorker.RunWorkerAsync();

                // Wakes the worker once, so it tries to build a request now instead of after its
                // first wait timeout.
                KickWorker();
            }
        }

        /// <summary>
        /// Clears the loop and detaches from responses before stopping the comms user. It then
        /// cancels the worker and wakes it, so the worker leaves Wait and sees CancellationPending
        /// at once.
        /// </summary>
        public void Stop()
        {
            ClearLoop();
            mASyncUser.Response -= new ASynchronousCommsUser.ResponseHandler(mASyncUser_Response);
            mASyncUser.Stop();
            mWorker.CancelAsync();
            KickWorker();
        }

        /// <summary>
        /// Stores whatever arrives as the mailbox result. Data of any other type is stored as a
        /// null response, but its status is still kept, and the worker is woken to act on it.
        /// </summary>
        private void mASyncUser_Response(ASynchronousCommsUser user, object theResponseData, T_RESPONSE_STATUS status)
        {
            ECMPReadWithTypeResponse response = null;

            if (theResponseData != null && theResponseData is ECMPReadWithTypeResponse)
            {
                response = (ECMPReadWithTypeResponse)theResponseData;
            }
            SetResponse(response, status);
            KickWorker();
        }

        /// <summary>
        /// Moves a position that has run past the end back into range and reports whether it now
        /// names a real parameter. Example: with two nodes, node 0 holding 3 parameters and the
        /// position at (0, 3), it moves to (1, 0). A node index past the end goes back to (0, 0).
        /// Returns false for an empty list or when the chosen node has no parameters. Callers must
        /// hold the lock.
        /// </summary>
        private bool GetIndexes(ref int nodeIndex, ref int parameterIndex)
        {
            bool result = false;
            if (this.mLoopNodes.Count != 0)
            {
                if (nodeIndex >= this.mLoopNodes.Count)
                {
                    nodeIndex = 0;
                    parameterIndex = 0;
                }

                LoopNode node = this.mLoopNodes[nodeIndex];
                if (parameterIndex >= node.Parameters.Count)
                {
                    nodeIndex++;
                    if (nodeIndex >= this.mLoopNodes.Count)
                    {
                        nodeIndex = 0;
                    }
                    parameterIndex = 0;
                }
                result = (nodeIndex < this.mLoopNodes.Count && parameterIndex < this.mLoopNodes[nodeIndex].Parameters.Count);
            }
            return result;
        }

        /// <summary>
        /// Builds the next batch for the node at the current position and moves the position on. It
        /// leaves address and request null when there is nothing to poll or the node should not be
        /// talked to.
        /// </summary>
        private void GetECMPReadWithTypeRequest(out CommsAddress address, out ECMPReadWithTypeRequest request, ref int nodeIndex, ref int parameterIndex)
        {
            address = null;
            request = null;

            lock (mLoopNodes)
            {
                if (GetIndexes(ref nodeIndex, ref parameterIndex))
                {
                    LoopNode node = this.mLoopNodes[nodeIndex];

                    // form list of up to ParametersPerRequest parameters
                    int index = 0;
                    int startAt = parameterIndex;
                    bool increment = false;
                    // ShouldTalk comes from the node's LoopNodeState, which records comms
                    // successes and failures; a node that says no is skipped for this round with
                    // no request.
                    if (node.ShouldTalk)
                    {
                        var list = new List<ParameterID>();
                        T_PARAMETER_ADDRESSING_SCHEME NARAScheme = T_PARAMETER_ADDRESSING_SCHEME.STANDARD;
                        // Collects parameters from parameterIndex onward, wrapping past the end,
                        // until the batch is full or the start is reached again. Example: 25
                        // parameters, batch size 10, start 20: it takes 20 to 24, wraps (setting
                        // increment), then takes 0 to 4. With 3 parameters and a start of 0 it
                        // takes all 3 and stops when the index comes back to 0.
                        do
                        {
                            LoopParameter p = node.Parameters[parameterIndex];
                            // A batch holds a single addressing scheme. The first parameter sets
                            // it, and the first parameter of another scheme ends the batch without
                            // being taken, so the next batch starts there. LoopParameterList's
                            // grouping keeps these breaks few.
                            if (list.Count == 0)
                            {
                                NARAScheme = p.Value.ParameterID.AddressingScheme;
                            }
                            else if (p.Value.ParameterID.AddressingScheme != NARAScheme)
                            {
                                break;
                            }
                            list.Add(p.Value.ParameterID);
                            index++;

                            parameterIndex++;
                            if (parameterIndex >= node.Parameters.Count)
                            {
                                increment = true;
                                parameterIndex = 0;
                            }
                        } while (index != node.ParametersPerRequest && parameterIndex != startAt);

                        request = new ECMPReadWithTypeRequest();
                        request.Parameters = list;
                        address = this.mLoopNodes[nodeIndex].Address;
                    }
                    else
                    {
                        increment = true;
                    }

                    // After a wrap or a skipped node, the position moves to the next node. The
                    // index may pass the end, and GetIndexes wraps it on the next call.
                    if (increment)
                    {
                        nodeIndex++;
                        parameterIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Given a response, update the parameters with the data in the response
        /// </summary>
        /// <param name="address">The address</param>
        /// <param name="request">The request to process</param>
        /// <param name="response">The response</param>
        private void ProcessReceive(CommsAddress address, ECMPReadWithTypeRequest request, ECMPReadWithTypeResponse response)
        {
            // Applies a response to the node at the address. Values are matched to
            // request.Parameters by position, and any values beyond the request's length are
            // ignored. A null response or value list changes nothing.
            if (response != null && response.ParameterValues != null)
            {
                lock (mLoopNodes)
                {
                    LoopNode node = GetNode(address);
                    if (node != null)
                    {
                        if (response.ParameterValues.Count > 0)
                        {
                            // When the node returned fewer values than were asked for, the batch
                            // size shrinks to what it returned. Example: 10 requested and 6
                            // returned sets ParametersPerRequest to 6 for later batches. It is
                            // never raised here.
                            if (response.ParameterValues.Count < response.Request.Parameters.Count)
                            {
                                if (response.ParameterValues.Count < node.ParametersPerRequest)
                                {
                                    node.ParametersPerRequest = response.ParameterValues.Count;
                                }
                            }

                            for (int offsetInResponse = 0; offsetInResponse < response.ParameterValues.Count; offsetInResponse++)
                            {
                                if (offsetInResponse >= request.Parameters.Count)
                                {
                                    break;
                                }

                                ParameterWithType thisValue = response.ParameterValues[offsetInResponse];

                                // Each value's own status decides whether it counts as a good or a
                                // bad reading.
                                if (thisValue.ValueAndStatus.OK)
                                {
                                    node.IndicateGoodParameter(request.Parameters[offsetInResponse],
                                                                thisValue,
                                                                response.TimeStamp);
                                }
                                else
                                {
                                    node.IndicateBadParameter(request.Parameters[offsetInResponse],
                                                                thisValue,
                                                                response.TimeStamp);
                                }
                            }
                        }
                        else if (response.OverallStatus != T_PARAMETER_ACCESS_STATUS.OK)
                        {
                            // If we got here, we know the overall status is bad,
                            // so every requested parameter is reported with that status.

                            ParameterWithType badValue = new ParameterWithType(
                                                                new ParameterValueAndStatus(
                                                                        response.OverallStatus,
                                                                        new ParameterValue(0)
                                                                ),
                                                                0, //ushort dp = 0;
                                                                0, //ushort size = 0
                                                                String.Empty //string formattedValue = String.Empty;
                                                                );

                            // With no values and a failed overall status, every requested
                            // parameter gets the overall status with a zero value, zero decimal
                            // places and an empty formatted string. No values with an OK overall
                            // status leaves everything as it was.
                            for (int i = 0; i < request.Parameters.Count; i++)
                            {
                                node.IndicateBadParameter(request.Parameters[i], badValue, response.TimeStamp);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a comms failure on the node, if it still exists, and pushes the status to its
        /// parameters.
        /// </summary>
        private void IndicateBadNode(CommsAddress address, T_PARAMETER_ACCESS_STATUS status)
        {
            lock (mLoopNodes)
            {
                LoopNode node = GetNode(address);
                if (node != null)
                {
                    node.IndicateBadNode(status);
                }
            }
        }

        /// <summary>
        /// Records a comms success on the node, if it still exists. Parameter values are handled
        /// separately by ProcessReceive.
        /// </summary>
        private void IndicateGoodNode(CommsAddress address)
        {
            lock (mLoopNodes)
            {
                LoopNode node = GetNode(address);
                if (node != null)
                {
                    node.IndicateGoodNode();
                }

            }
        }

        /// <summary>
        /// Worker loop. request not null means a request is in flight and the worker is waiting for
        /// its result. Each pass waits for a kick or the default total message timeout, so a lost
        /// kick only delays work. On exit the loop is cleared.
        /// </summary>
        private void mWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int nodeIndex = 0;
            int parameterIndex = 0;
            ECMPReadWithTypeRequest request = null;
            CommsAddress address = null;
            while (!mWorker.CancellationPending)
            {
                mSemaphore.Wait(ECMPMessageRequestBase.Timeouts().TotalDefaultTimeout);
                
                if (mWorker.CancellationPending)
                {
                    break;
                }

                // With nothing in flight, it tries to build and send a batch. If nothing can be
                // built, it goes back to waiting.
                if (request == null)
                {
                    // no outstanding status request, so form one
                    GetECMPReadWithTypeRequest(out address, out request, ref nodeIndex, ref parameterIndex);

                    if (request != null)
                    {
                        // give user plenty chance to process the unit as needed as in some applications, time available is limited
                        System.Threading.Thread.Sleep(DefaultParametersPerRequest);
                        // A request that cannot be sent marks the whole node FAIL_READ, and
                        // request is cleared so the next wake builds a fresh batch rather than
                        // waiting for a response that will not come.
                        if (this.mASyncUser.ReadWithType(address, request) != T_STATUS.SUCCESS)
                        {
                            IndicateBadNode(address, T_PARAMETER_ACCESS_STATUS.FAIL_READ);
                            request = null;
                        }
                    }
                }
                else
                {
                    // obtain response if it exists
                    ECMPReadWithTypeResponse response;
                    T_RESPONSE_STATUS status;
                    DateTime timeStamp;
                    // A timeout of the wait alone does nothing here. The request stays in flight
                    // until the response handler fills the mailbox.
                    if (GetResponse(out response, out status, out timeStamp))
                    {
                        if (status == T_RESPONSE_STATUS.RESPONSE_RECEIVED)
                        {
                            this.ProcessReceive(address, request, response);
                            this.IndicateGoodNode(address);
                        }
                        else
                        {
                            // A timed-out response becomes TIMEOUT on every parameter of the node,
                            // and any other non-received status becomes BUSY.
                            this.IndicateBadNode(address,
                                    status == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT ?
                                    T_PARAMETER_ACCESS_STATUS.TIMEOUT :
                                    T_PARAMETER_ACCESS_STATUS.BUSY);
                        }

                        // form up and join a new request
                        GetECMPReadWithTypeRequest(out address, out request, ref nodeIndex, ref parameterIndex);

                        if (request != null)
                        {
                            // give user plenty chance to process the unit as needed as in some applications, time available is limited
                            System.Threading.Thread.Sleep(DefaultParametersPerRequest);
                            if (this.mASyncUser.ReadWithType(address, request) != T_STATUS.SUCCESS)
                            {
                                IndicateBadNode(address, T_PARAMETER_ACCESS_STATUS.FAIL_READ);
                                request = null;
                            }
                        }
                    }
                }
            }
            ClearLoop();
        }

        /// <summary>
        /// Releases the worker's semaphore. Any exception from Release is swallowed, so a kick
        /// never throws into the calling thread.
        /// </summary>
        private void KickWorker()
        {
            try
            {
                mSemaphore.Release();
            }
            catch (Exception)
            {
            }
        }


        #region IDispose

        /// <summary>
        /// Disposing is the same as Stop.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
        #endregion

        #region nested class

        /// <summary>
        /// A list that keeps parameters in one contiguous run per addressing scheme, so batches
        /// that stop at a scheme change cover long runs. Only Add and Remove change it, and Insert,
        /// RemoveAt and the indexer setter throw, so the runs stay intact.
        /// </summary>
        private class LoopParameterList : IList<LoopParameter>
        {
            /// <summary>
            /// For each scheme present, the index of the last element of its run. _schemeCounts
            /// holds how many elements each scheme has.
            /// </summary>
            readonly Dictionary<T_PARAMETER_ADDRESSING_SCHEME, int> _schemeIndices = new Dictionary<T_PARAMETER_ADDRESSING_SCHEME, int>();
            readonly Dictionary<T_PARAMETER_ADDRESSING_SCHEME, int> _schemeCounts = new Dictionary<T_PARAMETER_ADDRESSING_SCHEME, int>();

            readonly List<LoopParameter> _list = new List<LoopParameter>();

            #region IEnumerable<LoopParameter> Members

            public IEnumerator<LoopParameter> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            #endregion

            #region ICollection<LoopParameter> Members

            /// <summary>
            /// A new scheme starts a run at the end of the list. A known scheme inserts just after
            /// its run's last element and shifts the stored end of every later run by one. Example:
            /// [A(S)], add B(T) gives [A,B] with S at 0 and T at 1; adding C(S) inserts at 1,
            /// giving [A,C,B] with S at 1 and T moved to 2.
            /// </summary>
            public void Add(LoopParameter item)
            {
                var scheme = item.Value.ParameterID.AddressingScheme;

                int index;
                if (!_schemeIndices.TryGetValue(scheme, out index))
                {
                    _schemeIndices.Add(scheme, _list.Count);
                    _schemeCounts.Add(scheme, 1);
                    _list.Add(item);
                }
                else
                {
                    _list.Insert(++index, item);
                    _schemeIndices[scheme] = index;
                    ++_schemeCounts[scheme];
                    if (_schemeIndices.Count > 1)
                    {
                        // The keys are copied first because the loop writes to the dictionary, and
                        // changing it during enumeration of its own keys would throw.
                        var schemes = new List<T_PARAMETER_ADDRESSING_SCHEME>(_schemeIndices.Keys);
                        foreach (var thisScheme in schemes)
                        {
                            if (!thisScheme.Equals(scheme) && _schemeIndices[thisScheme] >= index)
                            {
                                ++_schemeIndices[thisScheme];
                            }
                        }
                    }
                }
            }

            public void Clear()
            {
                _list.Clear();
                _schemeIndices.Clear();
                _schemeCounts.Clear();
            }

            public bool Contains(LoopParameter item)
            {
                return _list.Contains(item);
            }

            public void CopyTo(LoopParameter[] array, int arrayIndex)
            {
                _list.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Finds the item by LoopParameter.Equals, which matches ParameterIDs, and removes it.
            /// Every run ending at or after that point is pulled back by one, including the item's
            /// own run. A scheme whose count reaches zero is forgotten.
            /// </summary>
            public bool Remove(LoopParameter item)
            {
                int index = _list.IndexOf(item);
                if (index >= 0)
                {
                    _list.RemoveAt(index);
                    var schemes = new List<T_PARAMETER_ADDRESSING_SCHEME>(_schemeIndices.Keys);
                    foreach (var thisScheme in schemes)
                    {
                        if (_schemeIndices[thisScheme] >= index)
                        {
                            -- _schemeIndices[thisScheme];
                        }
                    }
                    var scheme = item.Value.ParameterID.AddressingScheme;
                    --_schemeCounts[scheme];
                    if (_schemeCounts[scheme] == 0)
                    {
                        _schemeCounts.Remove(scheme);
                        _schemeIndices.Remove(scheme);
                    }
                    return true;
                }
                return false;
            }

            public int Count
            {
                get { return _list.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            #endregion

            #region IList<LoopParameter> Members

            public int IndexOf(LoopParameter item)
            {
                return _list.IndexOf(item);
            }

            public void Insert(int index, LoopParameter item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public LoopParameter this[int index]
            {
                get
                {
                    return _list[index];
                }
                set
                {
                    throw new NotSupportedException();
                }
            }

            #endregion
            
            /// <summary>
            /// Linear search by ParameterID; returns null when absent.
            /// </summary>
            public LoopParameter Get(ParameterID parameterToGet)
            {
                foreach (var thisParameter in _list)
                {
                    if (thisParameter.Value.ParameterID.Equals(parameterToGet))
                    {
                        return thisParameter;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// One polled address: its parameters, batch size and comms health. Methods here change
        /// parameters and call back to users, and every caller in DataLoop holds lock(mLoopNodes)
        /// while it does.
        /// </summary>
        private class LoopNode
        {
            private readonly LoopNodeState _nodeState;

            public LoopNode(CommsAddress theAddress)
            {
                this.Address = theAddress;
                this.Parameters = new LoopParameterList();
                _nodeState = new LoopNodeState();
            }

            public void InvalidateParameter(ParameterID theParameter)
            {
                LoopParameter p = this.Parameters.Get(theParameter);
                if (p != null)
                {
                    p.Status = T_PARAMETER_ACCESS_STATUS.FAIL_READ;
                }
            }

            /// <summary>
            /// Creates the parameter with an empty value the first time it is asked for, then adds
            /// the user. A user already on the parameter keeps its original tag. Always returns
            /// true.
            /// </summary>
            public bool AddParameter(DataLoopUser theUser, ParameterID theParameter, object tag)
            {
                LoopParameter p = this.Parameters.Get(theParameter);
                if (p == null)
                {
                    p = new LoopParameter();
                    p.Value.ParameterID = theParameter;
                    p.Value.Value = new ParameterValue();
                    this.Parameters.Add(p);
                }

                p.AddUser(theUser, tag);
                return true;
            }

            /// <summary>
            /// A parameter with no users left is dropped from the list, so it is no longer polled.
            /// </summary>
            public void RemoveUserForParameter(DataLoopUser theUser, ParameterID theParameter)
            {
                LoopParameter p = this.Parameters.Get(theParameter);
                if (p != null)
                {
                    p.RemoveUser(theUser);
                    if (p.NumberOfUsers == 0)
                    {
                        this.Parameters.Remove(p);
                    }
                }
            }

            /// <summary>
            /// Tags are compared with ==, which for object is reference equality, and dead
            /// parameters are removed after the loop to keep the enumeration valid. Returns true if
            /// any parameter matched.
            /// </summary>
            public bool RemoveUserForParametersWithTag(DataLoopUser theUser, object tag)
            {
                bool result = false;
                var deadParameters = new List<LoopParameter>();
                foreach (LoopParameter p in this.Parameters)
                {
                    if (p.TagForUser(theUser) == tag)
                    {
                        result = true;
                        p.RemoveUser(theUser);
                        if (p.NumberOfUsers == 0)
                        {
                            deadParameters.Add(p);
                        }
                    }

                }

                foreach (LoopParameter p in deadParameters)
                {
                    this.Parameters.Remove(p);
                }

                return result;
            }
            
            public void RemoveUserForAllParameters(DataLoopUser theUser)
            {
                var deadParameters = new List<LoopParameter>();
                foreach (LoopParameter p in this.Parameters)
                {
                    p.RemoveUser(theUser);
                    if (p.NumberOfUsers == 0)
                    {
                        deadParameters.Add(p);
                    }
                }

                foreach (LoopParameter p in deadParameters)
                {
                    this.Parameters.Remove(p);
                }
            }

            /// <summary>
            /// Both change tests use the old state, so they run before the new status, decimal
            /// places and value are written.
            /// </summary>
            public void IndicateGoodParameter(ParameterID parID, ParameterWithType theParameter, DateTime timeStamp)
            {
                LoopParameter p = this.Parameters.Get(parID);
                if (p != null)
                {
                    bool statusChanges = !p.OK.Equals(theParameter.ValueAndStatus.OK);
                    bool valueChanges = !p.Value.Value.Equals(theParameter.ValueAndStatus.Value);

                    p.Status = theParameter.ValueAndStatus.Status;
                    p.Value.DecimalPlaces = theParameter.DecimalPlaces;
                    p.Value.Value = theParameter.ValueAndStatus.Value;

                    foreach (DataLoopUser user in p.Users)
                    {
                        // The non-short-circuit | makes RequiresUpdate(user, false) run for every
                        // user, clearing each pending flag even when a change alone would have
                        // been enough to notify.
                        if (p.RequiresUpdate(user, false) | statusChanges | valueChanges)
                        {
                            user.InternalLoopParameterUpdated(this.Address, true, p.Value, p.TagForUser(user), timeStamp, p.Status);
                        }
                    }
                }
            }

            /// <summary>
            /// Updates only the status and keeps the last good value, which is passed on with an OK
            /// flag of false.
            /// </summary>
            public void IndicateBadParameter(ParameterID parID, ParameterWithType theParameter, DateTime timeStamp)
            {
                LoopParameter p = this.Parameters.Get(parID);
                if (p != null)
                {
                    bool statusChanges = !p.OK.Equals(theParameter.ValueAndStatus.OK);

                    p.Status = theParameter.ValueAndStatus.Status;

                    foreach (DataLoopUser user in p.Users)
                    {
                        // With || the pending flag is read and cleared only when the OK state did
                        // not change; on a change the user is notified and the flag stays as it
                        // was.
                        if (statusChanges || p.RequiresUpdate(user, false))
                        {
                            user.InternalLoopParameterUpdated(this.Address, false, p.Value, p.TagForUser(user), timeStamp, p.Status);
                        }
                    }
                }
            }

            public LoopParameterList Parameters { get; private set; }
            public CommsAddress Address { get; private set; }
            /// <summary>
            /// Starts at 10 for every new node; GetNode, SetMaximumNumberOfParametersPerRequest and
            /// ProcessReceive may replace it.
            /// </summary>
            public int ParametersPerRequest { get; set; } = DataLoop.DefaultParametersPerRequest;

            public bool ShouldTalk
            {
                get { return  _nodeState.ShouldTalk; }
            }

            public void IndicateGoodNode()
            {
                _nodeState.CommsSucceeded();
            }

            /// <summary>
            /// Every parameter whose status differs from the new one takes it and notifies all its
            /// users, and their pending flags are cleared. Parameters already at that status are
            /// not announced again, so repeated failures of the same kind do not repeat callbacks.
            /// </summary>
            public void IndicateBadNode(T_PARAMETER_ACCESS_STATUS status)
            {
                DateTime timeStamp = DateTime.Now;
                _nodeState.CommsFailed();
                foreach (LoopParameter p in this.Parameters)
                {
                    if (p.Status != status)
                    {
                        p.Status = status;
                        foreach (DataLoopUser user in p.Users)
                        {
                            user.InternalLoopParameterUpdated(this.Address, p.OK, p.Value, p.TagForUser(user), timeStamp, p.Status);
                            p.RequiresUpdate(user, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One polled parameter: its latest status and value, plus one entry per user holding that
        /// user's tag and a pending-update flag.
        /// </summary>
        private class LoopParameter
        {
            private readonly Dictionary<DataLoopUser, UserState> _users;

            public LoopParameter()
            {
                Status = (T_PARAMETER_ACCESS_STATUS)9999;
                Value = new ParameterIDAndValueAndDPs(null, null, -1);
                _users = new Dictionary<DataLoopUser, UserState>();
            }

            private class UserState
            {
                public UserState(bool TheValue, object TheTag)
                {
                    this.Value = TheValue;
                    this.Tag = TheTag;
                }

                /// <summary>
                /// The pending-update flag. It is true when the user is added, so the user's first
                /// reading is delivered even if nothing changed.
                /// </summary>
                public bool Value { get; set; }
                public object Tag { get; set; }
            }

            /// <summary>
            /// Returns a copied array of the users, so the dictionary can change while callers loop
            /// over the copy.
            /// </summary>
            public IEnumerable<DataLoopUser> Users
            {
                get
                {
                    DataLoopUser[] users = new DataLoopUser[this._users.Keys.Count];
                    this._users.Keys.CopyTo(users, 0);
                    return users;
                }
            }

            /// <summary>
            /// Only the three OK statuses count as a good reading; every other status, FAIL_READ
            /// included, counts as not OK.
            /// </summary>
            public bool OK
            {
                get
                {
                    return (this.Status == T_PARAMETER_ACCESS_STATUS.OK ||
                            this.Status == T_PARAMETER_ACCESS_STATUS.OK_CLAMPED ||
                            this.Status == T_PARAMETER_ACCESS_STATUS.OK_CONVERTED);
                }
            }

            public T_PARAMETER_ACCESS_STATUS Status;
            public readonly ParameterIDAndValueAndDPs Value;
            public int NumberOfUsers
            {
                get { return this._users.Count; }
            }

            /// <summary>
            /// Two LoopParameters are equal when their ParameterIDs are equal; the list's IndexOf,
            /// Contains and Remove use this.
            /// </summary>
            public override bool Equals(object obj)
            {
                return (obj is LoopParameter) && this.Value.ParameterID.Equals(((LoopParameter)obj).Value.ParameterID);
            }

            public void AddUser(DataLoopUser user, object Tag)
            {
                if (this._users.ContainsKey(user))
                {
                    return;
                }

                this._users.Add(user, new UserState(true, Tag));
            }

            public object TagForUser(DataLoopUser User)
            {
                if (this._users.ContainsKey(User))
                {
                    return this._users[User].Tag;
                }
                return null;
            }

            public void RemoveUser(DataLoopUser user)
            {
                if (this._users.ContainsKey(user))
                {
                    this._users.Remove(user);
                }
            }

            public bool RequiresUpdate(DataLoopUser user)
            {

                if (!this._users.ContainsKey(user))
                {
                    return false;
                }
                return this._users[user].Value;
            }

            /// <summary>
            /// Test-and-set: stores the new flag and returns the old one. For a user not on this
            /// parameter it changes nothing and returns false.
            /// </summary>
            public bool RequiresUpdate(DataLoopUser user, bool requiresUpdate)
            {
                if (!this._users.ContainsKey(user))
                {
                    return false;
                }

                bool oldValue = this._users[user].Value;
                this._users[user].Value = requiresUpdate;
                return oldValue;
            }
        }

        #endregion
    }
}
