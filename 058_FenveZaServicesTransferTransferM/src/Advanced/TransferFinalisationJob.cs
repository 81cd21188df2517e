/*
 * Base for merge-type jobs that run once and cannot be previewed or cancelled. Start marks the job
 * Running, creates a fresh result list and arms a dispatcher timer. The timer's single tick runs
 * the subclass's ContinueJob, which ends by calling Finish to set the result and the time taken
 * and to raise TransferCompleted. Reset returns a finished job to Idle for another run.
 */
using System;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Transfers;
using JetBrains.Annotations;
using NLog;

namespace FenveZa.Services.Transfer.TransferManager.Advanced
{
  internal abstract class TransferFinalisationJob : ITransferJob
  {
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Created in Start on the current thread's dispatcher. Its tick detaches itself, so
    /// ContinueJob runs at most once per Start.
    /// </summary>
    private System.Windows.Threading.DispatcherTimer _initialTimer;
    /// <summary>
    /// Set in Start; Finish subtracts it from the current time to give TimeTaken.
    /// </summary>
    private DateTime _startTime;

    protected TransferFinalisationJob([CanBeNull] IDevice device, TransferDirection direction)
    {
      Logger.Info("Creating job {0}", GetType().Name);

      Device = device;
      Direction = direction;
      // Every finalisation job reports the Merge type and starts Idle.
      Type = TransferType.Merge;
      State = TransferState.Idle;
    }

    public event EventHandler<TransferPreviewEventArgs> PreviewCompleted;

    public event EventHandler StateChanged;

    public event EventHandler<TransferProgressEventArgs> ProgressChanged;

    public event EventHandler TransferCompleted;

    public IDevice Device { get; }

    public string Title { get; set; }

    public TransferType Type { get; set; }

    public TransferDirection Direction { get; }

    public Uri ImageSource { get; set; }

    public string Category { get; set; }

    public long Size { get; set; }

    public bool IsEnabled { get; set; }

    public bool StartInBackground { get; private set; }

    public bool CanGoToBackground { get; private set; }

    public bool CanCancel { get; private set; }

    public TransferState State { get; protected set; }

    public TransferResult Result { get; protected set; }

    public ValueStatus StatusCode { get; protected set; }

    public TransferResultItemList TransferResultList { get; private set; }

    public TimeSpan TimeTaken { get; private set; }

    public int QueueId { get; set; }

    public ICompoundTransferJob Parent { get; set; }

    public bool Preview()
    {
      return false;
    }

    public bool Start()
    {
      Logger.Debug("Starting job '{0}'", Title);

      _startTime = DateTime.Now;
      State = TransferState.Running;
      TransferResultList = new TransferResultItemList();

      // Run merge jobs during the next dispatch frame to ensure Start returns
      _initialTimer = new System.Windows.Threading.DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 500) };
      _initialTimer.Tick += OnInitialTimer_Tick;
      Logger.Trace("Starting initial timer for interval {0}", _initialTimer.Interval);
      _initialTimer.Start();

      return true;
    }

    public bool Cancel()
    {
      return false;
    }

    public void Reset()
    {
      // Only a finished job is reset; calling Reset while Idle or Running does nothing.
      if (State != TransferState.Finished)
      {
        return;
      }

      TimeTaken = TimeSpan.Zero;
      Result = TransferResult.Pending;
      TransferResultList?.Clear();
      StatusCode = ValueStatus.NotDefined;
      State = TransferState.Idle;
    }

    public virtual void Dispose()
    {
      Logger.Debug("Disposing of finalisation job '{0}'", Title);

      // Stops a pending timer so a disposed job does not run ContinueJob; a job that never started
      // has no timer.
      if (_initialTimer != null)
      {
        _initialTimer.Tick -= OnInitialTimer_Tick;
        _initialTimer.Stop();
      }
    }

    protected abstract void ContinueJob();

    protected virtual void Finish()
    {
      Finish(TransferResult.Succeeded);
    }

    protected virtual void Finish(TransferResult transferResult)
    {
      Logger.Debug("Finishing job '{0}'", Title);

      State = TransferState.Finished;
      Result = transferResult;
      TimeTaken = DateTime.Now - _startTime;

      TransferCompleted?.Invoke(this, EventArgs.Empty);

      Logger.Debug("Finished job '{0}'", Title);
    }

    protected void AddTransferResultItem(TransferResult result, ValueStatus statusCode, string text,
      IDevice device = null)
    {
      // StatusCode takes the item's code only while it is still OK. For example, adding a
      // ClassificationError item to an OK job sets ClassificationError, and later items leave that
      // value unchanged.
      if (StatusCode == ValueStatus.OK)
      {
        StatusCode = statusCode;
      }

      var transferResultItem = new TransferResultItem(result, statusCode, text);
      transferResultItem.DeviceAddress = GetDeviceAddress(device);
      transferResultItem.DeviceIdentifier = GetDeviceIdentifier(device);

      // Items can be added only after Start has created the list.
      TransferResultList.Add(transferResultItem);
    }

    private static string GetDeviceAddress(IDevice device)
    {
      // A null device, or one without connection settings, gives an empty address rather than
      // null.
      if (device is IConnectionSettingsProvider connectionSettingsProvider)
      {
        return connectionSettingsProvider.Settings.Address.ToString();
      }

      return string.Empty;
    }

    private static string GetDeviceIdentifier(IDevice device)
    {
      if (device == null || device.Classifier == null)
      {
        return null;
      }

      return device.Classifier.DeviceName;
    }

    private void OnInitialTimer_Tick(object sender, EventArgs e)
    {
      _initialTimer.Tick -= OnInitialTimer_Tick;
      _initialTimer.Stop();

      Logger.Debug("Start timer has finished therefore continuing job");

      ContinueJob();
    }
  }
}
