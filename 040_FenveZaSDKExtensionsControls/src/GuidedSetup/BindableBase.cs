using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FenveZa.SDK.Extensions.Controls.GuidedSetup
{
    /// <summary>
    /// Base of the guided-setup models and view models: stores a property value and raises
    /// PropertyChanged when it changes.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Equal values raise nothing and return false; otherwise the value is stored, the callback
        /// runs, then PropertyChanged is raised.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null,
            Action changedCallback = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            changedCallback?.Invoke();
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// As above, with the action run after the value changes.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, Action action, [CallerMemberName] string propertyName = null)
            => SetProperty(ref storage, value, propertyName, action);

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
