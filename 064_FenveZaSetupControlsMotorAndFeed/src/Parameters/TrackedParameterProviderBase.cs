using FenveZa.Setup.Parameters;
using FenveZa.Setup.ViewModels;
using FenveZa.Parameters;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Parameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using NLog;
namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// Abstract base class that contains some common methods and properties for
    /// implementing <see cref="ITrackedParameterProvider"/>.
    /// </summary>
    public abstract class TrackedParameterProviderBase : PropertyChangedBase,
        ITrackedParameterProvider, IDisposable
    {
        protected static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Entries are appended lazily by GetTrackedParameter and only removed in ClearParameters;
        /// each entry is hooked for PropertyChanged and monitoring while it is in the list.
        /// </summary>
        public ObservableCollection<ITrackedParameter> TrackedParameters { get; } = new ObservableCollection<ITrackedParameter>();

        public IDevice Device { get; }

        /// <summary>
        /// Parameters that are not tracking are ignored, so an empty list or one with no tracking
        /// entries reports true.
        /// </summary>
        public bool AreAllTrackedParametersInSync => TrackedParameters.Where(tp => tp.IsTracking).All(tp => tp.IsValueInSyncWithTrackedValue);

        /// <summary>
        /// Gets the parameters from TrackedParameters.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IParameter> GetParameters()
        {
            return TrackedParameters.Select(tp => tp.BaseParameter);
        }

        /// <summary>
        /// This returns the base parameter from TrackedParameters.
        /// Note: this is a convenience method to maintain compatibility
        /// with the base implementation of ITrackedParameterProvider.
        /// GetTrackedParameters is preferred to this.
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        public IEnumerable<IParameter> GetParameters(IEnumerable<string> names)
        {
            // Returns only parameters already tracked; unlike GetTrackedParameters it never
            // creates new entries for unknown names.
            return GetParameters().Where(p => p != null && names.Contains(p.Name));
        }

        /// <summary>
        /// Find the TrackedParameter with name parameterName in the list.
        /// If none already exists, create one, add it to the list, and return it.
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public ITrackedParameter GetTrackedParameter(string parameterName)
        {
            // A lookup by name skips entries whose BaseParameter is null, so such entries are
            // never returned here.
            ITrackedParameter trackedParameter = TrackedParameters.FirstOrDefault(tp => tp.BaseParameter?.Name == parameterName);
            if (trackedParameter == null)
            {
                // When Device is null or has no parameter of that name, nothing is added and null
                // is returned.
                var match = Device?.Parameter(parameterName);
                if (match != null)
                {
                    trackedParameter = new TrackedParameter(match);
                    TrackedParameters.Add(trackedParameter);
                    // The entry is added before the hooks run, so SetTrackedValue overrides
                    // already see it in TrackedParameters.
                    this.OnTrackedParameterCreated(trackedParameter);
                }
            }
            return trackedParameter;
        }

        /// <summary>
        /// Find the TrackedParameter in the list with the specified parameter.
        /// If none already exists, create one, add it to the list, and return it.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public ITrackedParameter GetTrackedParameter(IParameter parameter)
        {
            // Matching is by reference; a different IParameter instance with the same name gets
            // its own entry.
            ITrackedParameter trackedParameter = TrackedParameters.FirstOrDefault(tp => tp.BaseParameter == parameter);
            if (trackedParameter == null)
            {
                // Unlike the name overload this always creates an entry, even for a null
                // parameter, which is added but then filtered out of GetTrackedParameters results.
                trackedParameter = new TrackedParameter(parameter);
                TrackedParameters.Add(trackedParameter);
                this.OnTrackedParameterCreated(trackedParameter);
            }
            return trackedParameter;
        }

        /// <summary>
        /// Returns the subset of <see cref="TrackedParameters"/> for the <paramref name="parameters"/> provided.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public IEnumerable<ITrackedParameter> GetTrackedParameters(IEnumerable<IParameter> parameters)
        {
            List<ITrackedParameter> result = new List<ITrackedParameter>();
            if (parameters != null)
            {
                // Copied first so that adding to TrackedParameters during the loop cannot disturb
                // a caller enumerating a live view of this collection.
                foreach (IParameter parameter in parameters.ToList())
                {
                    var tp = GetTrackedParameter(parameter);
                    if (tp?.BaseParameter != null)
                        result.Add(tp);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the subset of <see cref="TrackedParameters"/> for the parameter names provided.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public IEnumerable<ITrackedParameter> GetTrackedParameters(IEnumerable<string> parameters)
        {
            List<ITrackedParameter> result = new List<ITrackedParameter>();
            if (parameters != null)
            {
                foreach (string parameterName in parameters)
                {
                    var tp = GetTrackedParameter(parameterName);
                    if (tp?.BaseParameter != null)
                        result.Add(tp);
                }
            }
            return result;
        }

        /// <summary>
        /// Clear out parameters.
        /// </summary>
        public virtual void ClearParameters()
        {
            // Monitoring is switched off while the entries are still listed; clearing first would
            // leave base parameters monitored by this provider.
            SetMonitoring(false);
            foreach(ITrackedParameter tp in TrackedParameters)
            {
                INotifyPropertyChanged inpc = tp;
                // Unhooked before disposal so a late property change cannot raise
                // AreAllTrackedParametersInSync for a removed entry.
                inpc.PropertyChanged -= this.OnTrackedParameterPropertyChanged;
                if (inpc is IDisposable idis)
                    idis.Dispose();
            }
            TrackedParameters.Clear();
        }

        protected TrackedParameterProviderBase(IDevice device)
        {
            this.Device = device;
        }

        /// <summary>
        /// Called for each newly-created TrackedParameter. The default implementation
        /// does nothing; derived implementations can override it to set the tracked value.
        /// </summary>
        /// <param name="par"></param>
        protected virtual void SetTrackedValue(ITrackedParameter par)
        {
        }

        private void OnTrackedParameterCreated(ITrackedParameter par)
        {
            if (par?.BaseParameter != null)
            {
                // Monitoring is registered with this provider as owner, matching the owner passed
                // in SetMonitoring.
                par.BaseParameter.SetMonitoring(this, true);
                par.PropertyChanged += this.OnTrackedParameterPropertyChanged;
            }
            // Called even when BaseParameter is null, so overrides must allow for that.
            SetTrackedValue(par);
        }

        private void OnTrackedParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only sync changes are forwarded; other property changes of an entry do not refresh
            // the aggregate flag.
            if (e.PropertyName == nameof(ITrackedParameter.IsValueInSyncWithTrackedValue))
                this.OnPropertyChanged(nameof(this.AreAllTrackedParametersInSync));
        }

        /// <summary>
        /// Set base parameter monitoring to <paramref name="monitor"/> for all
        /// TrackedParameters.
        /// </summary>
        /// <param name="monitor"></param>
        public virtual void SetMonitoring(bool monitor)
        {
            foreach (ITrackedParameter par in TrackedParameters)
            {
                par.BaseParameter?.SetMonitoring(this, monitor);
            }
        }

        /// <summary>
        /// Clears the parameters.
        /// </summary>
        public virtual void Dispose()
        {
            // Disposal only clears parameters; the provider can still be used and will track
            // afresh afterwards.
            this.ClearParameters();
        }
    }
}
