/*
 * Holds an icon, a boolean state, a tooltip and a Command for one status marker; each
 * VisualStructure keeps a list of these. Only State announces its changes, so a bound view
 * refreshes live for State and reads the other three when it binds.
 */
#region

using System;
using FenveZa.ActivityShell.Commands;
using System.ComponentModel;

#endregion

namespace FenveZa.ActivityShell.UI.VisualStructure
{
    public class StatusIndicator : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        #region Members

        private Uri _icon;
        private bool _state;
        private string _tooltip;
        private Command _command;

        #endregion

        #region Public Properties

        public Uri Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }


        /// <summary>
        /// This is the only property that raises PropertyChanged, and it does so on every set, even
        /// when the new value equals the old one.
        /// </summary>
        public bool State
        {
            get { return _state; }
            set
            {
                _state = value;
                // The event is null when no handler has subscribed, and invoking it then would
                // throw a NullReferenceException.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("State"));
                }
            }
        }

        public string Tooltip
        {
            get { return _tooltip; }
            set { _tooltip = value; }
        }

        public Command Command
        {
            get { return _command; }
            set { _command = value; }
        }

        #endregion
    }
}
