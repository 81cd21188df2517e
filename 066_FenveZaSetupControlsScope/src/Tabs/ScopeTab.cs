using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace FenveZa.Setup.Controls.Scope.Tabs
{
    /// <summary>
    /// A tab of the scope window: it works on the scope control it sits in, the definition being edited and the
    /// device the channels are recorded from.
    /// </summary>
    public class ScopeTab : TabItem, INotifyPropertyChanged, IDisposable
    {
        private ChannelDevice _channelDevice;
        private ScopeDefinition _scopeDefinition;
        private ScopeControl _scopeControl;

        public event PropertyChangedEventHandler PropertyChanged;

        public ChannelDevice ChannelDevice
        {
            get => _channelDevice;
            set
            {
                if (Equals(value, _channelDevice)) return;
                _channelDevice = value;
                OnPropertyChanged(nameof(ChannelDevice));
            }
        }

        public ScopeDefinition ScopeDefinition
        {
            get => _scopeDefinition;
            set
            {
                if (Equals(value, _scopeDefinition)) return;
                var oldDefinition = _scopeDefinition;
                _scopeDefinition = value;
                OnScopeDefinitionChanged(oldDefinition, value);
            }
        }

        /// <summary>
        /// Gets or sets the scope control showing this tab; the control sets it when it takes the tabs.
        /// </summary>
        public ScopeControl ScopeControl
        {
            get => _scopeControl;
            set
            {
                if (Equals(value, _scopeControl)) return;
                _scopeControl = value;
                OnPropertyChanged(nameof(ScopeControl));
            }
        }

        protected virtual void OnScopeDefinitionChanged(ScopeDefinition oldDefinition, ScopeDefinition newDefinition)
        {
            OnPropertyChanged(nameof(ScopeDefinition));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
        }
    }
}
