using FenveZa.Connect.Extensions;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.GuidedSetup
{
    /// <summary>
    /// Defines an interface for constructing and opening views that can be hosted inside of the master shell
    /// </summary>
    public interface IConnectViewService
    {
        /// <summary>
        /// Opens a view that was constructed
        /// </summary>
        /// <param name="viewIdentifier">The view to open</param>
        void OpenView(string viewIdentifier);

        /// <summary>
        /// Determines whether the specified view is available
        /// </summary>
        /// <param name="viewIdentifier">The view identifier</param>
        /// <param name="descriptor">The view descriptor if available, otherwise null</param>
        bool IsChildViewAvailable(string viewIdentifier, out IConnectViewDescriptor descriptor);

        /// <summary>
        /// Creates a child view that will be hosted inside the current view.
        /// </summary>
        /// <param name="viewIdentifier">The view identifier.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>
        /// The newly created child view instance
        /// </returns>
        IConnectViewHost CreateChildView<TSdkView>(string viewIdentifier, IDictionary<string, object> arguments = null)
            where TSdkView : IConnectViewHost;
    }
}
