using System;
using System.Collections.Generic;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// A view asks the host to open another view.
    /// </summary>
    public interface IConnectViewHostEvents
    {
        event EventHandler<OpenViewEventArgs> OnOpenView;
    }

    /// <summary>
    /// A view asks the host whether a view exists for a device, or to create one as its child.
    /// </summary>
    public interface IConnectViewHostEvents2 : IConnectViewHostEvents
    {
        event EventHandler<QueryViewExistsEventArgs> OnQueryViewExists;

        event EventHandler<CreateViewEventArgs> OnCreateView;
    }

    public class OpenViewEventArgs : EventArgs
    {
        public OpenViewEventArgs(string viewId, object context, IDictionary<string, object> arguments)
        {
            ViewId = viewId;
            Context = context;
            Arguments = arguments;
        }

        public string ViewId { get; }

        public object Context { get; }

        public IDictionary<string, object> Arguments { get; }

        /// <summary>
        /// Set by the host: true when the view was opened.
        /// </summary>
        public bool Success { get; set; }
    }

    public class QueryViewExistsEventArgs : EventArgs
    {
        public QueryViewExistsEventArgs(string viewIdentifier, IConnectDevice device)
        {
            ViewIdentifier = viewIdentifier;
            Device = device;
        }

        public string ViewIdentifier { get; }

        public IConnectDevice Device { get; }

        /// <summary>
        /// Set by the host when the view is available and compatible with the device.
        /// </summary>
        public IConnectViewDescriptor Descriptor { get; set; }
    }

    public class CreateViewEventArgs : EventArgs
    {
        public CreateViewEventArgs(string viewIdentifier, IConnectDevice device, IDictionary<string, object> viewArguments)
        {
            ViewIdentifier = viewIdentifier;
            Device = device;
            ViewArguments = viewArguments;
        }

        public string ViewIdentifier { get; }

        public IConnectDevice Device { get; }

        public IDictionary<string, object> ViewArguments { get; }

        /// <summary>
        /// Set by the host to the created view; null when none was created.
        /// </summary>
        public IConnectViewHost Result { get; set; }
    }
}
