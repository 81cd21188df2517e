namespace FenveZa.Services.TransferManager.UI.Advanced
{
  using FenveZa.Common.Utils.General;
  using FenveZa.Common.Utils.MVVM.ViewModels;
  using FenveZa.Core.Data;
  using FenveZa.Transfers;

  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  ///   A class representing an item which is transferable.
  /// </summary>
  /// <remarks>
  ///   This class inherits from <see cref="ViewModelBase"/>, <see cref="IList{T}"/> and is a wrapper 
  ///   for <see cref="ITransferableItem"/>.
  /// </remarks>
  public class TransferItem : ViewModelBase, IList<TransferItem>
  {
    /// <summary>
    ///   The logger for the class <see cref="TransferItem"/>.
    /// </summary>
    private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    ///   The underlying item which can be transferred.
    /// </summary>
    private readonly ITransferableItem _transferableItem;

    /// <summary>
    ///   The direction of the transfer.
    /// </summary>
    private readonly TransferDirection _direction;

    /// <summary>
    ///   The child items of this item.
    /// </summary>
    private readonly List<TransferItem> _items;

    /// <summary>
    ///   Stores the current <see cref="ITransferJob"/> for the transfer to be executed.
    /// </summary>
    private ITransferJob _job;

    /// <summary>
    ///   Whether the <see cref="TransferItem"/> is selected for transfer.
    /// </summary>
    private bool _selected;

    /// <summary>
    ///   The title of the current child job.
    /// </summary>
    private string _currentChildJobTitle;

    /// <summary>
    ///   Stores the results of the transfer.
    /// </summary>
    private TransferResultItemList _results;

    /// <summary>
    ///   Describes the current status of the transfer.
    /// </summary>
    private TransferItemStatus _transferItemStatus;

    /// <summary>
    ///   Initializes a new instance of the <see cref="TransferItem"/> class.
    /// </summary>
    /// <param name="baseObject">
    ///   The device or project item which we are if the transfer, or require transferring.
    /// </param>
    /// <param name="direction">
    ///   The direction of the transfer.
    /// </param>
    internal TransferItem(CTItem baseObject, TransferDirection direction)
    {
      // baseObject must be non-null, but it need not implement ITransferableItem; when it does
      // not, _transferableItem stays null, PrepareJob never creates a job, and the item can only
      // report Ready or Skipped from its selection.
      Requires.NotNull(baseObject, nameof(baseObject));
      Logger.Debug("Creating transfer item '{0}' - {1}", baseObject.Name, direction);

      _transferableItem = baseObject as ITransferableItem;
      _direction = direction;
      ItemName = baseObject.Name;
      _items = new List<TransferItem>();
      // PreviewResult starts as Unknown so a disabled status can't show a reason left from an
      // earlier preview before one has run.
      this.PreviewResult = PreviewResult.Unknown;
    }

    /// <summary>
    ///   Event raised when the <see cref="TransferItem.Selected"/> property changes.
    /// </summary>
    public event EventHandler SelectedChanged;

    /// <summary>
    ///   Gets the name of the transfer item.  For a DRIVE this is the communication route in the tool, e.g. NET_CP1
    /// </summary>
    public string ItemName
    {
      get; 
      private set; 
    }

    /// <summary>
    ///   Gets or sets a value indicating whether whether the <see cref="TransferItem"/> is selected for transfer.
    /// </summary>
    public bool Selected
    {
      get
      {
        return _selected;
      }

      set
      {
        UpdateSelected(value, true);
      }
    }

    /// <summary>
    ///   Gets the current state of the transfer.  This is from the underling <see cref="Job"/>.
    /// </summary>
    public TransferState TransferState
    {
      get
      {
        // While a job exists its state wins over selection; without a job the state comes only
        // from Selected, so deselected items report Skipped.
        if (Job != null)
        {
          return Job.State;
        }

        return this.Selected ? TransferState.Ready : TransferState.Skipped;
      }
    }

    /// <summary>
    ///   Gets a <see cref="TransferItemStatus"/> instance which describes the current status of this item for display in the UI.
    /// </summary>
    public TransferItemStatus TransferItemStatus
    {
      get
      {
        return _transferItemStatus;
      }

      private set
      {
        _transferItemStatus = value;
        this.RaisePropertyChanged(() => this.TransferItemStatus);
      }
    }

    /// <summary>
    ///   Gets the <see cref="TransferResult"/> from the underling <see cref="ITransferJob"/>.  May be <see cref="TransferResult.Unknown"/>.
    /// </summary>
    public TransferResult TransferResults
    {
      get
      {
        if (Job == null)
        {
          return TransferResult.Unknown;
        }

        return Job.Result;
      }
    }

    /// <summary>
    ///   Gets the <see cref="PreviewResult"/> for the preview of this item.
    /// </summary>
    public PreviewResult PreviewResult { get; private set; }

    /// <summary>
    ///   Gets the overall state of the transfer, derived from <see cref="ITransferJob.State"/> of this instance 
    ///   plus all child items.
    /// </summary>
    public TransferState OverallTransferState
    {
      get
      {
        // Order of importance: validating, unknown, cancelling, skipped, disabled, running, cancelled, ready, transferred
        if (this.TransferState == TransferState.Validating || this.Any(c => c.OverallTransferState == TransferState.Validating))
        {
          return TransferState.Validating;
        }

        if (this.TransferState == TransferState.Unknown || this.Any(c => c.OverallTransferState == TransferState.Unknown))
        {
          return TransferState.Unknown;
        }

        if (this.TransferState == TransferState.Cancelling || this.Any(c => c.OverallTransferState == TransferState.Cancelling))
        {
          return TransferState.Cancelling;
        }

        if (this.TransferState == TransferState.Skipped || this.Any(c => c.OverallTransferState == TransferState.Skipped))
        {
          return TransferState.Skipped;
        }

        if (this.TransferState == TransferState.Disabled || this.Any(c => c.OverallTransferState == TransferState.Disabled))
        {
          return TransferState.Disabled;
        }

        if (this.TransferState == TransferState.Running || this.Any(c => c.OverallTransferState == TransferState.Running))
        {
          return TransferState.Running;
        }

        if (this.TransferState == TransferState.Cancelled || this.Any(c => c.OverallTransferState == TransferState.Cancelled))
        {
          return TransferState.Cancelled;
        }

        if (this.TransferState == TransferState.Ready || this.Any(c => c.OverallTransferState == TransferState.Ready))
        {
          return TransferState.Ready;
        }

        if (this.TransferState == TransferState.Transferred || this.Any(c => c.OverallTransferState == TransferState.Transferred))
        {
          return TransferState.Transferred;
        }

        // This is reached only if this item and all children hold a state that none of the checks
        // above covers.
        throw new ArgumentOutOfRangeException(Strings.SR.TransferState_Cancelled);
      }
    }

    /// <summary>
    ///   Gets or sets the <see cref="TransferResultItemList"/>.
    /// </summary>
    public TransferResultItemList Results
    {
      get
      {
        return _results;
      }
      
      private set
      {
        _results = value;
        this.RaisePropertyChanged(() => this.Results);
      }
    }

    /// <summary>
    ///   Gets the underling <see cref="ITransferJob"/>.  This may be null if <see cref="Selected"/> is false.
    /// </summary>
    internal ITransferJob Job
    {
      get
      {
        return _job;
      }
      
      private set
      {
        // The old job is unhooked and disposed before the new one is attached; otherwise a
        // replaced job could still raise progress or completion events into this item.
        if (_job != null)
        {
          _job.ProgressChanged -= this.OnJob_ProgressChanged;
          _job.PreviewCompleted -= this.OnJob_PreviewCompleted;
          _job.TransferCompleted -= this.OnJob_TransferCompleted;
          _job.StateChanged -= this.OnJob_StateChanged;

          if (_job is IAdvancedTransferJob)
          {
            (_job as IAdvancedTransferJob).ActiveDescriptionChanged -= this.OnJob_ActiveDescriptionChanged;
          }

          if (_job is IDisposable)
          {
            (_job as IDisposable).Dispose();
          }

          _job = null;
        }

        // The property may be set to null, which leaves this item with no job and derives its
        // state from selection alone.
        _job = value;

        if (_job != null)
        {
          _job.ProgressChanged += this.OnJob_ProgressChanged;
          _job.PreviewCompleted += this.OnJob_PreviewCompleted;
          _job.TransferCompleted += this.OnJob_TransferCompleted;
          _job.StateChanged += this.OnJob_StateChanged;
          
          if (_job is IAdvancedTransferJob)
          {
            (_job as IAdvancedTransferJob).ActiveDescriptionChanged += this.OnJob_ActiveDescriptionChanged;
          }
        }

        // Every derived property (TransferState, TransferResults, OverallTransferState) depends on
        // the job, so all of them are refreshed, then the status text and icon are rebuilt.
        this.RaiseAllPropertiesChanged();
        this.UpdateTransferItemStatus();
      }
    }

    #region IList<TransferItem>

    /// <summary>
    ///   Gets the number of child items.
    /// </summary>
    public int Count
    {
      get
      {
        return _items.Count;
      }
    }

    /// <summary>
    ///   Gets a value indicating whether the child items are read-only.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    ///   Gets or sets the child item at the specified index.
    /// </summary>
    /// <param name="index">The index of the child item to get or set.</param>
    /// <returns>The child item at the specified index.</returns>
    public TransferItem this[int index]
    {
      get
      {
        return _items[index];
      }

      set
      {
        _items[index] = value;
      }
    }

    /// <summary>
    ///   Adds a child item.
    /// </summary>
    /// <param name="item">The child item to add.</param>
    public void Add(TransferItem item)
    {
      _items.Add(item);
      // Child property changes are forwarded under the same name so the parent's bindings refresh
      // when a descendant's state changes. Insert and the indexer setter do not subscribe, so
      // children added that way do not forward changes.
      item.PropertyChanged += this.OnChildItem_PropertyChanged;
    }

    /// <summary>
    /// Adds a range of child items.
    /// </summary>
    /// <param name="item">The child items to add.</param>
    public void AddRange(IEnumerable<TransferItem> item)
    {
      foreach (TransferItem i in item)
      {
        this.Add(i);
      }
    }

    /// <summary>
    ///   Returns an enumerator that iterates through the child items.
    /// </summary>
    /// <returns>Enumerator over child items.</returns>
    public IEnumerator<TransferItem> GetEnumerator()
    {
      return _items.GetEnumerator();
    }

    /// <summary>
    ///   Returns an enumerator that iterates through the child items.
    /// </summary>
    /// <returns>Enumerator over child items.</returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    /// <summary>
    ///   Clears all child items.
    /// </summary>
    public void Clear()
    {
      // Clear does not unsubscribe from the children; Dispose unsubscribes them before it calls
      // this.
      _items.Clear();
    }

    /// <summary>
    ///   Checks if a particular item exists in the child items.
    /// </summary>
    /// <param name="item">The item to check.</param>
    /// <returns>True, if the item exists, otherwise false.</returns>
    public bool Contains(TransferItem item)
    {
      return _items.Contains(item);
    }

    /// <summary>
    ///   Copies child items to another array.
    /// </summary>
    /// <param name="array">The output array.</param>
    /// <param name="arrayIndex">The index to start at.</param>
    public void CopyTo(TransferItem[] array, int arrayIndex)
    {
      _items.CopyTo(array, arrayIndex);
    }

    /// <summary>
    ///   Gets the index of a particular child item.
    /// </summary>
    /// <param name="item">The item to lookup.</param>
    /// <returns>The index of the child item, or -1 if not found.</returns>
    public int IndexOf(TransferItem item)
    {
      return _items.IndexOf(item);
    }

    /// <summary>
    ///   Inserts a child item at the specified index.
    /// </summary>
    /// <param name="index">The index to insert the child item at.</param>
    /// <param name="item">The child item.</param>
    public void Insert(int index, TransferItem item)
    {
      _items.Insert(index, item);
    }

    /// <summary>
    ///   Removes a particular item from the child items.
    /// </summary>
    /// <param name="item">The child item to remove.</param>
    /// <returns>True, if the child item was removed, otherwise false.</returns>
    public bool Remove(TransferItem item)
    {
      return _items.Remove(item);
    }

    /// <summary>
    ///   Removes a child item at the specified index.
    /// </summary>
    /// <param name="index">The index of the child item to remove.</param>
    public void RemoveAt(int index)
    {
      _items.RemoveAt(index);
    }
    #endregion

    /// <summary>
    ///   Disposes of the resources used by this instance.
    /// </summary>
    public override void Dispose()
    {
      Logger.Debug("Disposing of {0}", this.ItemName);
      base.Dispose();

      // Only the job is disposed here; it stays subscribed and assigned, unlike the Job setter,
      // which also unhooks the handlers.
      if (this._job is IDisposable)
      {
        (_job as IDisposable).Dispose();
      }

      // Each child is unhooked before it is disposed, so events it raises during its own disposal
      // are not forwarded to this disposing parent.
      foreach (TransferItem item in this)
      {
        item.PropertyChanged -= this.OnChildItem_PropertyChanged;
        item.Dispose();
      }

      Clear();
    }

    /// <summary>
    ///   Gets a nice string to represent this item.
    /// </summary>
    /// <returns>A nice string to represent this item.</returns>
    public override string ToString()
    {
      return $"'{this.ItemName}' - '{this._currentChildJobTitle}'";
    }

    /// <summary>
    ///   Prepares the instance so that a transfer can then begin.
    /// </summary>
    internal void PrepareJob()
    {
      // The preview outcome and results from any earlier run are cleared first, so the new job
      // starts from Unknown with no results shown.
      this.PreviewResult = PreviewResult.Unknown;
      this.Results = null;

      if (_transferableItem != null)
      {
        this.Job = _transferableItem.GetTransferJob(_direction);
      }
    }

    /// <summary>
    ///   Updates the selection status, sets the selection status on child items also.
    /// </summary>
    /// <param name="value">Indicates whether to select this item.</param>
    /// <param name="raiseEvents">Indicates whether to raise events.</param>
    internal void UpdateSelected(bool value, bool raiseEvents)
    {
      // A repeated value is a no-op, which stops the recursion from raising events or resetting
      // jobs again for children already in that state.
      if (_selected != value)
      {
        _selected = value;
        Logger.Trace("Changing selection of '{0}' to {1}", this.ItemName, value);

        // update child items selection
        foreach (TransferItem item in this)
        {
          // Children take the parent's value, so checking a node checks its whole subtree; a
          // child's own SelectedChanged is raised only when raiseEvents is true.
          item.UpdateSelected(value, raiseEvents);
        }

        // we're changing selection status, let the host know so it can update the checkbox for we are transferring
        if (raiseEvents)
        {
          this.SelectedChanged?.Invoke(this, new EventArgs());
        }

        // A deselected item drops its job, so TransferState falls back to Skipped rather than
        // showing an outcome from the last run.
        if (!value && this.Job != null)
        {
          // if we are de-selecting, and we have job information, reset it because we are over-writing the results in the UI
          Logger.Debug("De-selecting and resetting '{0}' because it had results from previous transfer", this.ItemName);
          this.PreviewResult = PreviewResult.Unknown;
          this.Results = null;
          this.Job = null;
        }

        this.RaisePropertyChanged(() => this.Selected);
        this.UpdateTransferItemStatus();
      }
    }

    /// <summary>
    ///   Starts a preview.
    /// </summary>
    /// <returns>True, if the preview started, otherwise false.</returns>
    internal bool StartPreview()
    {
      Logger.Debug("Starting preview of '{0}'", this.ItemName);

      if (this.Job != null)
      {
        // A job that declines to preview is treated as previewed with an Ok result, so the caller
        // waiting for every item's preview is not left waiting.
        if (!this.Job.Preview())
        {
          this.OnJob_PreviewCompleted(this, new TransferPreviewEventArgs(PreviewResult.Ok));
        }
      }

      // This is checked again rather than made an else: an item with no job, such as a deselected
      // one, still reports an Ok preview so the sequence can complete. The method always returns
      // true.
      if (this.Job == null)
      {
        // Task was cancelled before it started, so just say it's done
        this.OnJob_PreviewCompleted(this, new TransferPreviewEventArgs(PreviewResult.Ok));
      }

      return true;
    }

    /// <summary>
    ///   Starts a transfer.
    /// </summary>
    /// <returns>True, if the transfer started, otherwise false.</returns>
    internal bool StartTransfer()
    {
      Logger.Debug("Starting transfer of '{0}'", this.ItemName);
      // This needs a job from PrepareJob; with no job it throws a NullReferenceException.
      return this.Job.Start();
    }

    /// <summary>
    ///   Cancels a transfer.
    /// </summary>
    internal void CancelTransfer()
    {
      Logger.Debug("Cancelling transfer of '{0}'", this.ItemName);
      if (this.Job != null)
      {
        this.Job.Cancel();
      }
    }

    /// <summary>
    ///   Updates the value of the <see cref="TransferItemStatus"/> property.
    /// </summary>
    protected void UpdateTransferItemStatus()
    {
      this.TransferItemStatus = this.CreateTransferItemStatus();
    }

    /// <summary>
    ///   Updates the value of the <see cref="TransferItemStatus"/> property.
    /// </summary>
    /// <returns>An instance of <see cref="TransferItemStatus"/>.</returns>
    protected virtual TransferItemStatus CreateTransferItemStatus()
    {
      switch (this.OverallTransferState)
      {
        case TransferState.Running:
          // While running, the status shows the title of the active child job, which is null until
          // an advanced job reports one.
          return new TransferItemStatus(_currentChildJobTitle);

        case TransferState.Cancelled:
          return new TransferItemStatus(Strings.SR.TransferState_Cancelled, "Cross.png");

        case TransferState.Cancelling:
          return new TransferItemStatus(Strings.SR.TransferState_Cancelling);

        case TransferState.Transferred:
          // Job may be null here when Transferred comes only from children, and then
          // CreateCompletedTransferItemStatus would dereference a null job.
          return CreateCompletedTransferItemStatus(Job);

        case TransferState.Disabled:
          return CreateDisabledTransferItemStatus(PreviewResult);

        case TransferState.Skipped:
          return new TransferItemStatus(Strings.SR.TransferState_Skipped, "Skipped.png");

        case TransferState.Ready:
          return new TransferItemStatus(Strings.SR.TransferState_Ready, "Pending.png");

        case TransferState.Validating:
          return new TransferItemStatus(Strings.SR.TransferState_Validating);

        default:
          return new TransferItemStatus(Strings.SR.TransferState_Unknown, "Unknown.png");
      }
    }

    /// <summary>
    ///   Called when the child item's property changes.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The property name.</param>
    private void OnChildItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      this.RaisePropertyChanged(e.PropertyName);
      if (e.PropertyName == nameof(this.TransferItemStatus))
      {
        this.UpdateTransferItemStatus();
      }
    }

    /// <summary>
    ///   Called when the transfer preview has completed.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event arguments.</param>
    private void OnJob_PreviewCompleted(object sender, TransferPreviewEventArgs args)
    {
      Logger.Debug("Finished previewing '{0}'", this.ItemName);
      this.PreviewResult = args.Result;
      this.UpdateTransferItemStatus();
    }

    /// <summary>
    ///   Called when the transfer has completed.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void OnJob_TransferCompleted(object sender, EventArgs e)
    {
      Logger.Debug("Finished transferring '{0}'", this.ItemName);
      this.UpdateTransferItemStatus();
      // Status is rebuilt before Results is assigned, so bindings on Results see a status that
      // already shows the final outcome.
      this.Results = _job.TransferResultList;
    }

    /// <summary>
    ///   Called when the progress of the transfer has changed.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void OnJob_ProgressChanged(object sender, FenveZa.Connection.TransferProgressEventArgs e)
    {
      // Progress updates change the existing status object instead of creating a new one, so no
      // TransferItemStatus change notification is raised for them.
      TransferItemStatus.UpdateProgress(e);
      Logger.Trace("Progress changed for {0} to {1}", this, TransferItemStatus.TransferItemProgress.ProgressText);
    }

    /// <summary>
    ///   Called when the state of the job has changed.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void OnJob_StateChanged(object sender, EventArgs e)
    {
      // OverallTransferState has no backing field, so it has to be announced by name whenever the
      // job's state changes.
      this.RaisePropertyChanged(() => this.OverallTransferState);
      this.UpdateTransferItemStatus();
    }

    /// <summary>
    ///   Called when the name of the active job changes.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event arguments.</param>
    private void OnJob_ActiveDescriptionChanged(object sender, EventArgs e)
    {
      if (this.Job is IAdvancedTransferJob)
      {            
        _currentChildJobTitle = (this.Job as IAdvancedTransferJob).ActiveDescription;
        Logger.Debug("For '{0}', changed current child job to '{1}'", this.ItemName, _currentChildJobTitle);
      }

      this.UpdateTransferItemStatus();
    }

    /// <summary>
    ///   Creates a <see cref="TransferItemStatus"/> for when the job completed.
    /// </summary>
    /// <param name="job">The job.</param>
    /// <returns>An instance of <see cref="TransferItemStatus"/>.</returns>
    private static TransferItemStatus CreateCompletedTransferItemStatus(ITransferJob job)
    {
      switch (job.Result)
      {
        case TransferResult.Success:
          return new TransferItemStatus(Strings.SR.TransferState_Transfered, "Tick.png");

        case TransferResult.SuccessWithWarnings:
          return new TransferItemStatus(Strings.SR.TransferCompletedWithWarnings, "Warning.png");

        case TransferResult.Cancelled:
          return new TransferItemStatus(Strings.SR.TransferState_Cancelled, "Cross.png");

        case TransferResult.Failed:
          return new TransferItemStatus(string.Format(Strings.SR.TransferState_FailedFormat, GetFailedReason(job)), @"16x16/Error.png");
      }

      // Any other result, including Unknown, is shown as transferred with a tick.
      return new TransferItemStatus(Strings.SR.TransferState_Transfered, "Tick.png");
    }

    /// <summary>
    ///   Creates a <see cref="TransferItemStatus"/> for when the job cannot be done, due to the preview.
    /// </summary>
    /// <param name="previewResult">The preview result.</param>
    /// <returns>An instance of <see cref="TransferItemStatus"/>.</returns>
    private static TransferItemStatus CreateDisabledTransferItemStatus(PreviewResult previewResult)
    {
      var disabledReason = string.Format(Strings.SR.TransferState_SkippedFormat, GetDisabledReason(previewResult));

      // Only NoComms has its own icon; every other preview reason uses the general disabled icon.
      if (previewResult == PreviewResult.NoComms)
      {
        return new TransferItemStatus(disabledReason, "NoComms.png");
      }

      return new TransferItemStatus(disabledReason, "Disabled.png");
    }

    /// <summary>
    ///   Gets the reason why the job failed to an end-user readable string.
    /// </summary>
    /// <param name="job">The job.</param>
    /// <returns>The reason why the job failed as a string.</returns>
    private static string GetFailedReason(ITransferJob job)
    {
      switch (job.StatusCode)
      {
        case FenveZa.Parameters.Values.ValueStatus.Parameters:
          return Strings.SR.TransferFailedDueToParameterFileError;

        case FenveZa.Parameters.Values.ValueStatus.AccessDenied:
          return Strings.SR.TransferFailedDueToAccessDenied;
      }

      // Any status code other than the two above is reported as a timeout, worded by direction.
      return job.Direction == TransferDirection.Upload ? Strings.SR.TransferFailedDueToTimeout : Strings.SR.TransferFailedDueToTimeoutDownload;
    }

    /// <summary>
    ///   Gets the reason why the job cannot be done to an end-user readable string.
    /// </summary>
    /// <param name="previewResult">The preivew result.</param>
    /// <returns>The reason why the job cannot be done as a string.</returns>
    private static string GetDisabledReason(PreviewResult previewResult)
    {
      switch (previewResult)
      {
        case PreviewResult.DriveActive:
          return Strings.SR.DisabledReason_DriveActive;

        case PreviewResult.DriveDerivativeMismatch:
          return Strings.SR.DisabledReason_DriveDerivativeMismatch;

        case PreviewResult.NoComms:
          return Strings.SR.DisabledReason_NoComms;

        case PreviewResult.NoParameterDataSource:
          return Strings.SR.DisabledReason_NoParameterFile;

        case PreviewResult.ParameterProblems:
          return Strings.SR.DisabledReason_InvalidParameterFile;
      }

      // An unlisted preview result gives an empty reason, so the formatted skipped text has
      // nothing in that slot.
      return string.Empty;
    }
  }
}
