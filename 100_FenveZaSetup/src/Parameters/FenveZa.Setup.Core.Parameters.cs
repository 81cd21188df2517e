using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Setup.Parameters
{
    /// <summary>
    /// An interface for an item in a collection that represents a parameter that has tracked value(s)
    /// </summary>
    public interface ITrackedParameter : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// True when a tracked value is being compared with the base parameter.
        /// </summary>
        bool IsTracking { get; }

        /// <summary>
        /// Compares the base parameter's value against TrackedValue. This only has meaning while
        /// IsTracking is true.
        /// </summary>
        bool IsValueInSyncWithTrackedValue { get; }

        /// <summary>
        /// The underlying parameter whose value is compared with the tracked one.
        /// </summary>
        IParameter BaseParameter { get; }

        /// <summary>
        /// Source-specific data stored alongside the tracked value by TrackValue.
        /// </summary>
        object TrackerContent { get; }

        PValue TrackedValue { get; }

        /// <summary>
        /// Sets the value and content pair together, so TrackerContent always matches TrackedValue.
        /// </summary>
        void TrackValue(PValue trackedValue, object trackerContent = null);

        /// <summary>
        /// Forces the tracked state on or off.
        /// </summary>
        void ForceTracked(bool force);
    }

    /// <summary>
    /// An interface for a collection of ITrackedParameter items.
    /// </summary>
    public interface ITrackedParameterProvider : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Aggregate of IsValueInSyncWithTrackedValue over TrackedParameters.
        /// </summary>
        bool AreAllTrackedParametersInSync { get; }

        /// <summary>
        /// Observable so the UI follows additions and removals.
        /// </summary>
        ObservableCollection<ITrackedParameter> TrackedParameters { get; }

        /// <summary>
        /// Call to return the tracked-parameter instance with the specified name
        /// </summary>
        ITrackedParameter GetTrackedParameter(string parameterName);

        /// <summary>
        /// Call to return the tracked-parameter instance corresponding to the specified
        /// parameter instance
        /// </summary>
        ITrackedParameter GetTrackedParameter(IParameter parameter);

        /// <summary>
        /// Gets a collection of tracked parameters corresponding to the specified collection of parameter names
        /// </summary>
        IEnumerable<ITrackedParameter> GetTrackedParameters(IEnumerable<string> parameterNames);

        /// <summary>
        /// Return a collection of the parameters that are the base for the tracked parameters
        /// </summary>
        IEnumerable<IParameter> GetParameters();

        /// <summary>
        /// Return a collection of the parameters that are the base for the tracked parameters
        /// </summary>
        IEnumerable<IParameter> GetParameters(IEnumerable<string> names);

        /// <summary>
        /// Empties the provider's tracked parameters.
        /// </summary>
        void ClearParameters();

        /// <summary>
        /// Called to monitor online changes to the parameters, i.e. from a polling loop,
        /// or monitoring changes to local values
        /// </summary>
        void SetMonitoring(bool monitor);
    }
}
