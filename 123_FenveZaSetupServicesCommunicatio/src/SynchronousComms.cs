/*
 * Turns a callback-based comms user into a blocking request/response call. GetRequestResponseTask
 * starts an ASynchronousCommsUser for the chosen protocol on a pool thread and hooks its Response
 * event to a TaskCompletionSource. It then sends the request through the user method matching the
 * request's runtime type and waits up to 15 seconds; GetRequestResponse just takes that task's
 * result. The user lives in one local shared by the worker, the response handler and the timeout
 * path. A local Cleanup function stops, disposes and clears it on a response, on each failure
 * status and on timeout.
 */
using System.Threading;
using System.Threading.Tasks;
using FenveZa.CommsServer;
using FenveZa.Connection;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Setup.Services.Communications.ECMP
{
    public class SynchronousComms
    {
        /// <summary>
        /// Bounds the wait in GetRequestResponseTask: 15000 ms is 15 s, after which the user is
        /// stopped and RESP_TIMEOUT is returned.
        /// </summary>
        static readonly int MaxWaitMilliseconds = 15000;
        /// <summary>
        /// Shared instance; the class keeps no instance state, so each call gets its own user and
        /// completion source.
        /// </summary>
        internal static readonly SynchronousComms Instance = new SynchronousComms();

        #region Methods

        /// <summary>
        ///     <para> This method executes a request and returns the response. </para>
        ///     <para> It opens a connection and uses the <see cref="T:FenveZa.CommsServer.ASynchronousCommsUser" /> to process the call.</para>
        ///     <para> If no response is heard, it will time out after 15 seconds.</para>
        /// </summary>
        /// <param name="protocol">The comms protocol (eg,<see cref="F:FenveZa.CommsServer.Protocol.EtherCAT" />)</param>
        /// <param name="address">The node address</param>
        /// <param name="request">The ECMP(or derived) request</param>
        /// <returns>A tuple with the response type and associated ECMP(or derived) response.</returns>
        public (T_RESPONSE_STATUS status, ECMPUserResponse response) GetRequestResponse(Protocol protocol, CommsAddress address, ECMPUserRequest request)
        {
            // Result does not block further here, because GetRequestResponseTask has already
            // waited and always returns a finished task.
            return this.GetRequestResponseTask(protocol, address, request).Result;
        }

        /// <summary>
        ///     <para> This method executes a request and returns the response and then stops the user. </para>
        ///     <para> It opens a connection and uses the <see cref="ASynchronousCommsUser" /> to process the call.</para>
        ///     <para> If no response is heard, it will time out after 15 seconds.</para>
        /// </summary>
        /// <param name="protocol">The comms protocol (eg,<see cref="F:FenveZa.CommsServer.Protocol.EtherCAT" />)</param>
        /// <param name="address">The node address</param>
        /// <param name="request">The ECMP(or derived) request</param>
        /// <returns>A tuple with the response type and associated ECMP(or derived) response.</returns>
        public Task<(T_RESPONSE_STATUS status, ECMPUserResponse response)> GetRequestResponseTask(Protocol protocol, CommsAddress address, ECMPUserRequest request)
        {
            // Stays null until the worker runs. It is captured by the worker, ResponseHandler and
            // Cleanup, so whichever runs Cleanup releases this same instance.
            ASynchronousCommsUser _user = null;

            // The token only stops Task.Run from starting the delegate; the delegate never checks
            // it.
            CancellationTokenSource cs = new CancellationTokenSource();

            // Task.Run with a delegate returning Task<T> gives back an unwrapped proxy. It
            // completes only when the inner task does: when completion is set, or at once when an
            // early FromResult is returned.
            Task<(T_RESPONSE_STATUS status, ECMPUserResponse response)> task = Task.Run(() =>
            {
                // A null request yields RESP_ERROR before any user is created, so there is nothing
                // to clean up.
                if (request == null)
                {
                    return Task.FromResult((T_RESPONSE_STATUS.RESP_ERROR, (ECMPUserResponse)null));
                }

                _user = new ASynchronousCommsUser();

                // Only ResponseHandler completes this. The worker returns its Task, so the outer
                // wait covers the reply and not just the send.
                TaskCompletionSource<(T_RESPONSE_STATUS status, ECMPUserResponse response)> completion = new TaskCompletionSource<(T_RESPONSE_STATUS status, ECMPUserResponse response)>();

                void ResponseHandler(ASynchronousCommsUser user, object data, T_RESPONSE_STATUS status)
                {
                    // Releasing the user before SetResult means any continuation resumed by the
                    // result sees it already stopped, disposed and cleared.
                    Cleanup();

                    // A payload of any other type gives a null response alongside the reported
                    // status.
                    completion.SetResult((status, data as ECMPUserResponse));
                }

                // The user must be started for the protocol before any request. A failed start
                // gives RESP_FAILED with the user released.
                T_STATUS s = _user.Go(protocol);
                if (s != T_STATUS.STATUS_SUCCESS)
                {
                    Cleanup();

                    return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                }

                // Subscribed only after a successful start and before any request is sent, so the
                // handler is in place when the send happens.
                _user.Response += ResponseHandler;

                // Branches are tested in this order and the first matching runtime type wins, so a
                // request deriving from two listed types goes to the earlier one. Each branch
                // sends the request and turns any status other than STATUS_SUCCESS into
                // RESP_FAILED after releasing the user.
                if ((request is FileReadBytesMessageRequest rr3))
                {
                    s = _user.FileReadBytes(address, rr3);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if ((request is ECMPReadRequest r) )
                {
                    s = _user.Read(address, r);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if ((request is ECMPReadWithTypeRequest r2))
                {
                    s = _user.ReadWithType(address, r2);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if (request is ECMPWriteRequest w)
                {
                    s = _user.Write(address, w);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if (request is ECMPIdentifyRequest i)
                {
                    s = _user.Identify(address, i);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if (request is ECMPObjectInfoRequest o)
                {
                    s = _user.ObjectInfo(address, o);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if (request is ECMPResetRequest rs)
                {
                    s = _user.Reset(address, rs);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if (request is ECMPCompoundRequest c)
                {
                    s = _user.Compound(address, c);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if (request is ECMPInterrogateRequest ir)
                {
                    s = _user.Interrogate(address, ir);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else if (request is FileExistsRequest r3)
                {
                    s = _user.FileExists(address, r3);
                    if (s != T_STATUS.STATUS_SUCCESS)
                    {
                        Cleanup();

                        return Task.FromResult((T_RESPONSE_STATUS.RESP_FAILED, (ECMPUserResponse)null));
                    }
                }
                else
                {
                    // A request of no listed type gives RESP_ERROR; the user started above is
                    // still stopped and disposed.
                    Cleanup();

                    return Task.FromResult((T_RESPONSE_STATUS.RESP_ERROR, (ECMPUserResponse)null));
                }
                
                // Pending until ResponseHandler fires, so the proxy task waits on it.
                return completion.Task;
            }, cs.Token);

            //check for MaxWaitMilliseconds for task to be complete
            Task.WaitAll(new Task[] { task }, MaxWaitMilliseconds);

            if (!task.IsCompleted)
            {
                // This does not interrupt a worker that has already started, nor complete the
                // pending completion source.
                cs.Cancel();

                // Stops and disposes the user if the worker has created one; the unfinished task
                // is dropped and a new finished one is returned.
                Cleanup();

                return Task.FromResult((T_RESPONSE_STATUS.RESP_TIMEOUT, (ECMPUserResponse)null));
            }

            return task;

            // The null-conditional calls and the reset to null make a call harmless when there is
            // no user. For example, if the timeout hits before the worker has created a user,
            // _user is still null and nothing happens.
            void Cleanup()
            {
                _user?.Stop();
                _user?.Dispose();

                _user = null;
            }
        }

        #endregion
    }
}
