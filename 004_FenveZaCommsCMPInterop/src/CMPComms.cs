using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using FenteVio;

namespace FenveZa.Comms.CMPInterop
{
  /// <summary>
  /// An easier interface on top of Unidrive Comms
  /// </summary>
  public sealed class CMPComms : IDisposable
  {

    #region Constants
    const int WS_POPUP = unchecked((int)0x80000000);
    const int WS_CLIPCHILDREN = 0x02000000;
    const int WS_VISIBLE = 0x10000000;
    const int WM_APP = 0x8000;

    /// <summary>
    /// Windows message used to signal response for a request
    /// </summary>
    internal const int WM_COMMS = WM_APP + 1;
    /// <summary>
    /// Windows message used to signal loop update
    /// </summary>
    internal const int WM_COMMS_LOOP = WM_APP + 2;
    #endregion

    #region Members
    // Thread which runs Unidrive and WPF message loops
    public Thread _commsThread;

    // This data is only accesssed in the comms thread and not synchronised, treat is as local worker data
    CommsState _state;

    // Ensures all event invokations are made back on the original sync context
    AsyncOperation _asyncOp;

#pragma warning disable 0414
    bool _disposed;
#pragma warning restore 0414
    // Queue of requests
    readonly Queue<CommsRequest> _requestQueue = new Queue<CommsRequest>();

    // _isOnline is an indicator of the comms state used for event callbacks
    bool _isOnline;
    #endregion

    #region Constructor
    public CMPComms()
    {
    }
    #endregion

    #region Events

    /// <summary>
    /// Raised when the IsOnline changes
    /// </summary>
    public event EventHandler IsOnlineChanged;

    /// <summary>
    /// Raised when a request is completed with a response, timed out or fails for some other reason
    /// </summary>
    public event EventHandler<CommsResponseEventArgs> Response;

    /// <summary>
    /// Raised when a parameter value we have subscribed to via AddToLoopRequest has an update
    /// </summary>
    public event EventHandler<ParameterUpdateEventArgs> LoopUpdate;

    #endregion

    #region Methods

    public bool IsOnline
    {
      get { return _isOnline; }
      private set
      {
        if (_isOnline != value)
        {
          _isOnline = value;
          EventHandler handler = IsOnlineChanged;
          if (handler != null)
            handler(this, EventArgs.Empty);
        }
      }
    }

    private CommsSettings _commsSettings;
    public CommsSettings CommsSettings
    {
      get { return _commsSettings ?? (_commsSettings = CommsSettings.Current()); }
      set { _commsSettings = value; }
    }

    /// <summary>
    /// Starts the CMPInterop thread
    /// </summary>
    public bool Go(CommsSettings commsSettings)
    {
      CommsSettings = commsSettings;
      return Go();
    }

    /// <summary>
    /// Starts the worker thread and the comms server on it. Returns false if the worker is already
    /// running, if the message window isn't ready within 500 ms, or if the start request fails.
    /// Only a successful start sets IsOnline.
    /// </summary>
    public bool Go()
    {
      if (_commsThread != null)
        return false;

      // The state must exist before the thread starts, because the thread body writes the window
      // handle into it.
      _state = new CommsState(RequestCompletedHandler);
      var state = _state;

      // Capture current sync context (e.g. Dispatcher.Current/Control.Current etc)
      _asyncOp = AsyncOperationManager.CreateOperation(null);

      // The window which routes Unidrive callbacks onto the right boundary thread  
      var mre = new ManualResetEvent(false);
      _commsThread = new Thread(() =>
      {
        // A hidden popup window gives the comms server a handle to post its completion and loop
        // messages to. Since the window is created on this thread, WndProc always runs here too.
        var hwndSource = new HwndSource(new HwndSourceParameters("CommsServerCMPMessageSink", 100, 100)
        {
          WindowStyle = WS_POPUP | WS_CLIPCHILDREN
        });

        // Hook WinProc and signal window created
        hwndSource.AddHook(WndProc);
        // The handle is stored before the event is signalled, so the start request sent after
        // WaitOne always sees a valid window.
        _state.CommsWindowHandle = hwndSource.Handle;
        mre.Set();

        // Run the message pump
        Dispatcher.Run();

        // Post online to offline transition
        _asyncOp.PostOperationCompleted(delegate
        {
          // This runs on the caller's context once the pump has exited, so IsOnlineChanged is
          // raised there and the state is disposed after its last use on the worker.
          if (ReferenceEquals(_state, state))
            IsOnline = false;
          state.Dispose();
        }, null);


        // Clean up
        hwndSource.RemoveHook(WndProc);
        hwndSource.Dispose();
      });

      // An STA thread gives both the COM server and the WPF dispatcher the apartment they expect.
      _commsThread.SetApartmentState(ApartmentState.STA);
      _commsThread.Name = "CMPCommsWorker";
      _commsThread.IsBackground = true;
      _commsThread.Start();

      // Wait for WPF message pump to be running and start our comms 
      if (mre.WaitOne(500))
      {
        // This blocks for up to 5 seconds. A null result (timeout) is not a RequestFailedResponse,
        // so a start that times out still reports online.
        CommsResponse response = RequestSync(new StartCommsRequest(CommsSettings), 5000);

        if (response is RequestFailedResponse)
        {
          Stop();
          return false;
        }

        IsOnline = true;
        return true;
      }

      // Reached only when the window wasn't created in time. The thread is torn down so that a
      // later Go can try again.
      _commsThread.Abort();
      _commsThread = null;
      return false;
    }

    /// <summary>
    /// Stops the CMPInterop thread
    /// </summary>
    public void Stop()
    {
      // If the stop request can't be queued, because comms is already stopping or there is no
      // dispatcher, the thread reference is kept.
      if (Request(new StopCommsRequest()))
      {
        // Join waits at most 2 seconds, and the reference is cleared either way.
        _commsThread.Join(2000);
        _commsThread = null;
      }
    }



    /// <summary>
    /// Completes a request and kicks off another request if another is on the queue
    /// </summary>
    void RequestCompletedHandler(CommsRequest request, CommsResponse response)
    {
      // Set result and get next request
      _state.LastResponse = response;

      // A null response means the request finished with nothing to report, so no event is raised.
      // The sync waiter is still released.
      if (response != null)
        RaiseResponseEvent(new CommsResponseEventArgs(request, response));

      // The active request is cleared before KickQueue, so a request added while handling this one
      // gets queued rather than run on top of it.
      _state.ActiveRequest = null;

      // Complete any sync requests
      CompleteCheckSyncRequest(request);

      // Start or run the next request
      KickQueue();

    }


    void CompleteCheckSyncRequest(CommsRequest request)
    {
      // Only the single outstanding sync request releases the waiter, so async requests completing
      // in between don't wake it.
      if (ReferenceEquals(_state.SyncData.SyncRequest, request) && _state.SyncData.SyncEvent != null)
        _state.SyncData.SyncEvent.Set();
    }

    void RaiseResponseEvent(CommsResponseEventArgs response)
    {
      _asyncOp.Post(delegate
      {
        EventHandler<CommsResponseEventArgs> h = Response;
        if (h != null)
          h(this, response);
      }, response);
    }

    /// <summary>
    /// Adds a request to the queue to be processed
    /// </summary>
    void AddRequest(CommsRequest request)
    {
      // Once a stop has been queued, every later request is dropped, including a cancel.
      if (_state.CommsStopping)
        return;

      // Handle stop, cancel
      if (request is StopCommsRequest)
      {
        _state.CommsStopping = true;
        // The stop request drops any pending work and is then queued on its own, after the active
        // request finishes.
        _requestQueue.Clear();
      }

      // A cancel is never queued. It acts right away on the transfer in progress, because the
      // active transfer would otherwise hold the queue.
      if (request is CancelTransferRequest)
      {
        if (_state.CommsUser > 0)
          _state.Comms.CancelTransfer(_state.CommsUser);
        return;
      }

      // Queue request and kick off
      bool noActiveRequest = _state.ActiveRequest == null;
      _requestQueue.Enqueue(request);

      if (noActiveRequest)
        KickQueue();
    }

    /// <summary>
    /// Checks to see if another request is pending now the last request has completed
    /// </summary>
    void KickQueue()
    {
      CommsRequest nextRequest = null;
      if (_requestQueue.Count > 0)
        nextRequest = _requestQueue.Dequeue();

      _state.ActiveRequest = nextRequest;
      if (nextRequest != null)
        nextRequest.Run(_state);
    }

    IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      if (msg == WM_COMMS)
      {
        if (_state.ActiveRequest != null)
        {
          // A wParam of 1 marks a timeout for the active request. Any other value is passed to the
          // request as its result code.
          if (wParam == new IntPtr(1))
            RequestCompletedHandler(_state.ActiveRequest, new TimeoutResponse(_state.ActiveRequest));
          else
            _state.ActiveRequest.HandleResponse(_state, wParam.ToInt32(), lParam.ToInt32());
        }
        handled = true;
      }
      else if (msg == WM_COMMS_LOOP && wParam == new IntPtr(60) && !_state.CommsStopping)
      {
        int userInfo;
        string value;
        KNM_OBJ knmObj;
        enmKnReturnCodes result;

        // This drains every buffered loop value in one message, stopping when the server reports
        // that none are left.
        while ((result = _state.Comms.GetLoopValue(_state.LoopCommsUser, out userInfo, out value, out knmObj)) != enmKnReturnCodes.KN_E_NoLoopValues)
        {
          var paramNumValue = new ParameterNumberAndValue
          {
            Menu = knmObj.AddrHigh,
            Parameter = knmObj.AddrLow,
            Value = knmObj.Value_I,
            Exponent = knmObj.Exponent,
            Ok = knmObj.ObjType == enmKN_OBJ_Types.KN_OBJ_REG
          };

          // A KN_E_TIMEOUT result is delivered as a timed-out update rather than dropped.
          var args = new ParameterUpdateEventArgs(value, userInfo, paramNumValue, (ReturnCodes)result == ReturnCodes.KN_E_TIMEOUT);
          _asyncOp.Post(delegate(object data)
          {
            EventHandler<ParameterUpdateEventArgs> handler = LoopUpdate;
            if (handler != null)
              handler(this, (ParameterUpdateEventArgs)data);
          }, args);
        }

        handled = true;
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// Makes a request on the Unidrive Comms thread - can be called from any thread
    /// </summary>
    public bool Request(CommsRequest request)
    {
      return Request(request, DispatcherPriority.Normal);
    }

    /// <summary>
    /// Makes a request on the Unidrive Comms thread with the given priority - can be called from any thread
    /// </summary>
    public bool Request(CommsRequest request, DispatcherPriority priority)
    {
      if (_state != null && _state.CommsStopping)
        return false;

      // Dispatcher.FromThread returns null before Go or after the pump has shut down, so the
      // request is rejected instead of lost silently.
      var commsDispatcher = Dispatcher.FromThread(_commsThread);
      if (commsDispatcher == null)
        return false;

      // AddRequest runs on the worker thread, so the queue and state need no locks.
      commsDispatcher.BeginInvoke(AddRequest, priority, request);
      return true;
    }

    /// <summary>
    /// Same as Request, very easy to DEADLOCK if called from the user interface thread
    /// For simple reads and writes you could use the *Sync methods for convenience
    /// </summary>
    public CommsResponse RequestSync(CommsRequest request, int timeout = 5000)
    {
      CommsResponse result = null;
      // Only one sync request can be outstanding at a time. A second concurrent call returns null
      // at once. The sync fields are touched from the calling thread without locks.
      if (_state != null && !_state.CommsStopping && _state.SyncData.SyncRequest == null)
      {
        _state.SyncData.SyncRequest = request;
        _state.SyncData.SyncEvent = new ManualResetEvent(false);

        Request(request);
        // On timeout the result is null, even if the request completes later. LastResponse is read
        // after the signal, so it belongs to this request.
        if (_state.SyncData.SyncEvent.WaitOne(timeout))
          result = _state.LastResponse;

        _state.SyncData.SyncEvent.Dispose();
        _state.SyncData.SyncEvent = null;
        _state.SyncData.SyncRequest = null;
      }

      return result;
    }

    /// <summary>
    /// Reads a parameter
    /// </summary>
    /// <param name="address">Address of drive, e.g. 1.1.1.1</param>
    /// <param name="menu">Parameter menu</param>
    /// <param name="parameter">Parameter number</param>
    public bool ReadParameter(string address, int menu, int parameter)
    {
      return Request(new ReadRequest(address, menu, parameter));
    }

    /// <summary>
    /// Writes a parameter
    /// </summary>
    /// <param name="address">Address of drive, e.g. 1.1.1.1</param>
    /// <param name="menu">Parameter menu</param>
    /// <param name="parameter">Parameter number</param>
    /// <param name="value">Parameter value</param>
    /// <param name="exponent">Parameter value exponent (e.g. 2 for value = 1.25)</param>
    public bool WriteParameter(string address, int menu, int parameter, int value, int exponent)
    {
      return Request(new WriteRequest(address, menu, parameter, value, exponent));
    }

    public void AddParameterToLoop(string address, int menu, int parameter, int userInfo = 0, int refreshInterval = 100)
    {
      Request(new AddParameterToLoopRequest(address, menu, parameter, userInfo, refreshInterval));
    }

    public void DeleteParameterFromLoop(string address, int menu, int parameter, int userInfo = 0)
    {
      Request(new DeleteParameterFromLoopRequest(address, menu, parameter, userInfo));
    }

    public void CheckNode(string address)
    {
      Request(new CheckNodeRequest(address));
    }

    /// <summary>
    /// Make a synchronous read - not recommended in UI thread!
    /// </summary>
    public CommsResponse ReadParameterSync(string address, int menu, int parameter)
    {
      return RequestSync(new ReadRequest(address, menu, parameter));
    }

    /// <summary>
    /// Make a synchronous write - not recommended in UI thread!
    /// </summary>
    public CommsResponse WriteParameterSync(string address, int menu, int parameter, int value, int exponent)
    {
      return RequestSync(new WriteRequest(address, menu, parameter, value, exponent));
    }

    /// <summary>
    /// Reads a file from a drive
    /// </summary>
    /// <param name="address">Address of drive, e.g. 1.1.1.1</param>
    /// <param name="deviceFile">Absolute path of file on device</param>
    /// <param name="localFile">Absolute path of file on local PC</param>
    public bool ReadFile(string address, string deviceFile, string localFile)
    {
      return Request(new FileReadRequest(address, deviceFile, localFile));
    }

    /// <summary>
    /// Writes a file to a drive
    /// </summary>
    /// <param name="address">Address of drive, e.g. 1.1.1.1</param>
    /// <param name="localFile">Absolute path of file on local PC</param>
    /// <param name="deviceFile">Absolute path of file on device</param>
    public bool WriteFile(string address, string localFile, string deviceFile)
    {
      return Request(new FileWriteRequest(address, localFile, deviceFile));
    }

    /// <summary>
    /// Cancels a file transfer in progress
    /// </summary>
    public bool CancelTransfer()
    {
      return Request(new CancelTransferRequest());
    }

    #endregion

    public void Dispose()
    {
      // Dispose calls Stop once. Later calls do nothing.
      if (!_disposed)
      {
        Stop();
        _disposed = true;
      }
    }

    public delegate void ProgressChangedEventHandler(object sender, int percentage);

    public event ProgressChangedEventHandler FileTransferProgressUpdate;
  }
}
