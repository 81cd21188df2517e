/*
 * Pairs an IParameter with a value it is meant to match, plus arbitrary content supplied with that
 * value. It reports whether tracking is active and whether the parameter currently holds the
 * tracked value. The constructor subscribes to the parameter's PropertyChanged, so Dispose must be
 * called to remove the handler. Otherwise the parameter's event keeps this object reachable. While
 * tracking is active, any Value change marks the parameter ModifiedByUser and re-announces the
 * sync state. ForceTracked makes both checks report true whatever the tracked value is.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.ViewModels;
using System;
using System.ComponentModel;
using FenveZa.Setup.Parameters;

namespace FenveZa.Setup.Controls.Parameters
{
  public class TrackedParameter : PropertyChangedBase, ITrackedParameter
  {
    private object _trackerContent;
    private PValue _trackedValue;

    /// <summary>
    /// PValue.Unknown means nothing is tracked. Forcing turns tracking on regardless.
    /// </summary>
    public bool IsTracking => _forced || TrackedValue != PValue.Unknown;

    public bool IsValueInSyncWithTrackedValue
    {
      // Forcing counts as in sync. A null base parameter is never in sync, even when forced.
      get { return BaseParameter != null && (_forced || BaseParameter.Value == TrackedValue); }
    }

    public IParameter BaseParameter { get; }

    public object TrackerContent
    {
      get { return _trackerContent; }
      private set
      {
        if (object.Equals(value, _trackerContent))
          return;
        _trackerContent = value;
        OnPropertyChanged("TrackerContent");
      }
    }

    public PValue TrackedValue
    {
      get { return _trackedValue; }
      private set
      {
        if (value.Equals(_trackedValue))
          return;
        _trackedValue = value;
        OnPropertyChanged("TrackedValue");
        // IsTracking is derived from TrackedValue, so it is announced alongside it.
        OnPropertyChanged("IsTracking");
      }
    }

    /// <summary>
    /// Passing PValue.Unknown stops tracking unless it is forced. The notifications below are
    /// raised even when both setters skipped because nothing changed.
    /// </summary>
    public void TrackValue(PValue trackedValue, object trackerContent)
    {
      TrackedValue = trackedValue;
      TrackerContent = trackerContent;
      OnPropertyChanged("IsTracking");
      OnPropertyChanged("IsValueInSyncWithTrackedValue");
    }

    private bool _forced = false;
    public void ForceTracked (bool force)
    {
      // Only the flag changes. TrackedValue and TrackerContent keep their values, so unforcing
      // falls back to them.
      this._forced = force;
      this.OnPropertyChanged("IsTracking");
      this.OnPropertyChanged("IsValueInSyncWithTrackedValue");
    }

    public TrackedParameter(IParameter parameter)
    {
      BaseParameter = parameter;
      // Starts out not tracking.
      TrackedValue = PValue.Unknown;
      Hook();
    }

    public virtual void Dispose()
    {
      UnHook();
    }

    private void OnBaseParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (IsTracking)
      {
        // Only Value changes matter. Other property changes and changes made while not tracking
        // are ignored.
        if (e.PropertyName == "Value")
        {
          IParameter p = sender as IParameter;
          if (p != null)
          {
            // The sender is the base parameter, since it is the only object hooked.
            p.ModifiedByUser = true;
            OnPropertyChanged("IsValueInSyncWithTrackedValue");
          }
        }
      }
    }

    private void Hook()
    {
      // A null parameter is allowed. It simply gets no subscription, and UnHook makes the same
      // check.
      if (BaseParameter != null)
        BaseParameter.PropertyChanged += OnBaseParameterPropertyChanged;
    }

    private void UnHook()
    {
      if (BaseParameter != null)
        BaseParameter.PropertyChanged -= OnBaseParameterPropertyChanged;
    }

  }
}
