using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.Setup.Tuning.Performance
{
    /// <summary>
    /// Builds the value model for a ConfigModel. ConfigModel.Create must hold one before any
    /// ConfigModel is constructed.
    /// </summary>
    public delegate ConfigValueModel CreateConfigValueDelegate(ConfigModel model);

    /// <summary>
    /// Node in the tuning tree. Disposing a node disposes its whole subtree.
    /// </summary>
    public abstract class PerformanceModel : INotifyPropertyChanged, IDisposable
    {
        bool _isEnabled = true;

        /// <summary>
        /// One logger shared by all subclasses. NLog names it after PerformanceModel, not after the
        /// subclass.
        /// </summary>
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ObservableCollection<PerformanceModel> Children { get; } = new ObservableCollection<PerformanceModel>();

        public abstract string Caption { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (value == _isEnabled)
                    return;
                _isEnabled = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Returns null when the device is null or has no such parameter. In that case only a
        /// warning is logged and no child is added. Calling twice adds two children.
        /// </summary>
        public IParameter AddParameter(FenveZa.Devices.IDevice device, int menu, int parameter, IDictionary<string, string> captionOverrides)
        {
            var parameterObject = device?.Parameter(menu, parameter);

            if (parameterObject != null)
            {
                Logger.Trace($"Adding parameter M{menu}.P{parameter} as a child of {this}");
                Children.Add(new ConfigModel(parameterObject, captionOverrides));
            }
            else
            {
                Logger.Warn($"Parameter M{menu}.P{parameter} not found.");
            }

            return parameterObject;
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends an update in the form of a PropertyChanged event for the property 
        /// with the name in the string provided
        /// </summary>
        /// <param name="propertyName">The name of the property where an update notification is to be sent.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field to the value provided if the field is not already set to that value
        /// This will enforce a property change event
        /// </summary>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <inheritdoc />
        public virtual void Dispose()
        {
            // Children are disposed first, then the list is emptied, so a disposed node is left
            // with no children.
            foreach (var performanceModel in Children)
            {
                performanceModel.Dispose();
            }

            Children.Clear();
        }

    }

}
