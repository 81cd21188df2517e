/*
 * Event data wrapping an IConnectedProperty; the constructor stores whatever it is given,
 * including null.
 */
using System;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;

namespace FenveZa.Connect.Views.ProjectOverview.Events
{
    internal class ConnectedPropertyChangedEventArgs : EventArgs
    {
        public ConnectedPropertyChangedEventArgs(IConnectedProperty connectedProperty)
        {
            ConnectedProperty = connectedProperty;
        }

        /// <summary>
        /// Get-only, so the property cannot be replaced after construction.
        /// </summary>
        public IConnectedProperty ConnectedProperty { get; }
    }
}
