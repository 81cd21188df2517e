/*
 * Turns the asynchronous comms-server user into a request/response call that blocks its caller for
 * up to 15 seconds. For each request a new ASynchronousCommsUser is started on the protocol, its
 * Response event is hooked, and the call that matches the request's runtime type is issued. The
 * event handler then completes a TaskCompletionSource that the waiting caller observes. The user
 * object is shared by the request path, the response handler and the timeout path, and each of
 * them stops, disposes and clears it when it is done. Start failures, failures to issue a request
 * and unknown request types return an error status with a null response instead of throwing.
 */
using FenveZa.CommsServer;
using FenveZa.Connection;
using NLog;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.Services.Devices.Connections;
using System.ComponentModel.Composition;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Services.Connections.ConnectionManager
{
    /// <summary>
    /// Exported through MEF as the ISyncCommsTasks implementation; the static Instance gives the
    /// same behaviour without composition.
    /// </summary>
    [Export(typeof(ISyncCommsTasks))]
    class SyncCommsTasks : ISyncCommsTasks
    {
        // Wait often for these asyncronous  cleanups to finish should be quick, but allow plenty just in case we are investigating comms server using breakpoints.
        private static readonly int MaxWaitMilliseconds = 15000;

        /// <summary>
        /// Shared by every call, so log lines from concurrent requests interleave and each one
        /// names its request type or status.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A provided Singleton that allows this asynchronous library to be used synchronously.
        /// </summary>
        internal static readonly SyncCommsTasks Instance = new SyncCommsTasks();

        /// <summary>
        /// Blocks for the same wait as GetRequestResponseTask, which only returns a completed task.
        /// </summary>
        public (T_RESPONSE_STATUS Status, ECMPUserResponse Response) GetRequestResponse(Protocol protocol, CommsAddress address, ECMPUserRequest request)
        {
            // The task is already complete here, so Result does not block again; a faulted task
            // rethrows as AggregateException.
            return GetRequestResponseTask(protocol, address, request).Result;
        }

        public Task<(T_RESPONSE_STATUS Status, ECMPUserResponse Response)> GetRequestResponseTask(Protocol protocol, CommsAddress address, ECMPUserRequest request)
        {
            // Captured by both local functions, so whichever path finishes first (response, error
            // or timeout) releases this one user.
            ASynchronousCommsUser _user = null;

            // The token only reaches Task.Run, so cancelling it stops the delegate only if it has
            // not started yet.
            var cts = new CancellationTokenSource();
            #region Local Functions
            // Returns either an already completed task carrying an error status, or the pending
            // completion task that the Response handler resolves.
            Task<(T_RESPONSE_STATUS,  ECMPUserResponse)> _processRequest() 
            {                
                // A null request never creates a comms user, so nothing needs cleaning up on this
                // path.
                if (request == null)
                {
                    Log.Error("Null passed into GetRequestResponse");
                    return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_REQUEST_STRUCTURE, null));
                }

                Log.Trace($"Sync request for type {request.GetType()} being processed");
                _user = new ASynchronousCommsUser();
                
                //When Task resolves at Response callback
                var completion = new TaskCompletionSource<(T_RESPONSE_STATUS, ECMPUserResponse)>();

                // Go must succeed before any request is issued; if it fails, the half-started user
                // is stopped and disposed at once.
                var retStatus = _user.Go(protocol);
                if (retStatus != T_STATUS.OK)
                {
                    Log.Error($"Failed to call Go Protocol={protocol} Address={address}");
                    CleanUpUserTask();
                    return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                }

                // The handler is attached before the request is sent, so a response raised by that
                // request finds it in place.
                _user.Response += _user_Response;
                
                // Cases are tested from top to bottom, so a request that matches several types
                // takes the first case. Each case cleans up and returns ERR_PROCESS_NOT_STARTED
                // when the comms user refuses the call.
                switch (request)
                {
                    case ECMPReadRequest readRequest:
                        retStatus = _user.Read(address, readRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue Read = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("Read requested sent to CommsServer");
                        break;

                    case ECMPReadWithTypeRequest readWithTypeRequest:
                        retStatus = _user.ReadWithType(address, readWithTypeRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue ReadWithType = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("ReadWithType requested sent to CommsServer");
                        break;

                    case ECMPWriteRequest writeRequest:
                        retStatus = _user.Write(address, writeRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue Write = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("Write requested sent to CommsServer");
                        break;

                    case ECMPIdentifyRequest identifyRequest:
                        retStatus = _user.Identify(address, identifyRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue Identify = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("Identify requested sent to CommsServer");
                        break;

                    case ECMPObjectInfoRequest objectInfoRequest:
                        retStatus = _user.ObjectInfo(address, objectInfoRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue ObjectInfo = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("ObjectInfo requested sent to CommsServer");
                        break;

                    case ECMPResetRequest resetRequest:
                        retStatus = _user.Reset(address, resetRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue Reset = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("Reset requested sent to CommsServer");
                        break;

                    case ECMPCompoundRequest compoundRequest:
                        retStatus = _user.Compound(address, compoundRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue Compound = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("Compound requested sent to CommsServer");
                        break;

                    case ECMPInterrogateRequest interrogateRequest:
                        retStatus = _user.Interrogate(address, interrogateRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue Interrogate = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("Interrogate requested sent to CommsServer");
                        break;

                    case FileExistsRequest fileExistsRequest:
                        retStatus = _user.FileExists(address, fileExistsRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue FileExists = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("FileExists requested sent to CommsServer");
                        break;

                    case FileIsWriteOnlyCheckMessageRequest fileIsWriteOnlyRequest:
                        retStatus = _user.FileIsWriteOnly(address, fileIsWriteOnlyRequest);
                        if (retStatus != T_STATUS.OK)
                        {
                            CleanUpUserTask();
                            Log.Error($"Failed to issue FileIsWriteOnly = {retStatus}");
                            return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_PROCESS_NOT_STARTED, null));
                        }
                        Log.Trace("FileIsWriteOnly requested sent to CommsServer");
                        break;

                    // An unrecognised request type is reported as ERR_REQUEST_STRUCTURE, the same
                    // status as a null request.
                    default:
                        CleanUpUserTask();
                        Log.Error($"{request?.GetType()} not supported in SyncCommsTask");
                        return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_REQUEST_STRUCTURE, null));
                }

                // Returns a task that can be awaited
                return completion.Task;

                // Local function run when response callback is called
                void _user_Response(ASynchronousCommsUser u, object d, T_RESPONSE_STATUS s)
                {                    
                    // The user is released before SetResult, so code that continues from the
                    // completion task already sees it stopped and cleared.
                    CleanUpUserTask();
                    Log.Trace($"Sync response for type {request.GetType()} received : Status = {s} Response = {d}");
                    // Anything other than an ECMPUserResponse in the payload becomes a null
                    // response, while the status is still passed through.
                    completion.SetResult((s, d as ECMPUserResponse));                    
                }
            }

            // Clean up user if we still have one.
            void CleanUpUserTask()
            {
                // The null-conditional calls make a second cleanup harmless, for example when a
                // timeout follows an early error return.
                _user?.Stop();
                _user?.Dispose();
                _user = null;
            }
            #endregion

            // This Task.Run overload unwraps the inner task, so taskToWait completes only when
            // _processRequest returns a finished task or the response callback sets the result.
            Task<(T_RESPONSE_STATUS, ECMPUserResponse)> taskToWait = Task.Run(_processRequest, cts.Token);

            // Blocks the calling thread for up to 15000 ms. The boolean result is ignored and
            // IsCompleted is checked instead; a faulted task makes WaitAll throw
            // AggregateException.
            Task.WaitAll(new Task[] { taskToWait }, MaxWaitMilliseconds);

            // Example: a read whose device never answers leaves the completion task pending. After
            // 15000 ms this branch stops and disposes the waiting user and returns
            // ERR_RESPONSE_TIMEOUT with a null response.
            if (!taskToWait.IsCompleted)
            {
                Log.Error($"GetRequestResponseTask failed to get a response after {MaxWaitMilliseconds}. Returning Timeout and cleaning up.");
                cts.Cancel();
                CleanUpUserTask();
                return Task.FromResult<(T_RESPONSE_STATUS, ECMPUserResponse)>((T_RESPONSE_STATUS.ERR_RESPONSE_TIMEOUT, null));
            }

            // Completed at this point, holding either the callback's status and response or an
            // early error status.
            return taskToWait;
        }

        (T_RESPONSE_STATUS retVal, ECMPUserResponse response) ISyncCommsTasks.GetRequestResponse(Protocol protocol, CommsAddress address, ECMPUserRequest request) => GetRequestResponse(protocol, address, request);

        /// <summary>
        /// Both tuple forms are the same type apart from element names, so the cast only renames
        /// them; a faulted task rethrows through t.Result.
        /// </summary>
        Task<(T_RESPONSE_STATUS retVal, ECMPUserResponse response)> ISyncCommsTasks.GetRequestResponseTask(Protocol protocol, CommsAddress address, ECMPUserRequest request) => GetRequestResponseTask(protocol, address, request).ContinueWith(t => ((T_RESPONSE_STATUS retVal, ECMPUserResponse response))t.Result);

        
    }
}
