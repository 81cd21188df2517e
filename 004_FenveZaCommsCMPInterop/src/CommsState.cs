using System;
using System.Threading;
using FenteVio;

namespace FenveZa.Comms.CMPInterop
{
  /// <summary>
  /// Worker data of one CMPComms: the comms server, the users registered with it, the request in
  /// progress and the last response. Only the comms thread touches it, apart from SyncData.
  /// </summary>
  public sealed class CommsState : IDisposable
  {
    readonly Action<CommsRequest, CommsResponse> _requestCompleted;

    public CommsState(Action<CommsRequest, CommsResponse> requestCompleted)
    {
      _requestCompleted = requestCompleted;
      SyncData = new SyncRequestData();
    }

    /// <summary>
    /// The window the comms server posts WM_COMMS and WM_COMMS_LOOP to
    /// </summary>
    public IntPtr CommsWindowHandle { get; set; }

    public CTComms Comms { get; set; }

    /// <summary>
    /// User id for requests, registered by StartCommsRequest
    /// </summary>
    public int CommsUser { get; set; }

    /// <summary>
    /// User id for the parameter loop, registered by StartCommsRequest
    /// </summary>
    public int LoopCommsUser { get; set; }

    public CommsRequest ActiveRequest { get; set; }

    public CommsResponse LastResponse { get; set; }

    public bool CommsStopping { get; set; }

    public SyncRequestData SyncData { get; private set; }

    /// <summary>
    /// Called by a request once it has its response (null when there is nothing to report)
    /// </summary>
    public void Complete(CommsRequest request, CommsResponse response)
    {
      _requestCompleted(request, response);
    }

    public void Dispose()
    {
      Comms = null;
    }

    /// <summary>
    /// The one outstanding RequestSync call and the event that releases it
    /// </summary>
    public sealed class SyncRequestData
    {
      public CommsRequest SyncRequest { get; set; }

      public ManualResetEvent SyncEvent { get; set; }
    }
  }
}
