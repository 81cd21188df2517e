namespace FenveZa.Services.UI.ViewManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.Services.UI.Views;

    /// <summary>
    /// Provides a service for defining the view host, if any, that should be used to host a view
    /// </summary>
    /// <seealso cref="IViewHostSelector" />
    [Export(typeof(IViewHostSelector))]
    public class ViewHostSelector : IViewHostSelector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewHostSelector" /> class.
        /// </summary>
        public ViewHostSelector()
        {
            this._availableHosts = null;
        }

        /// <summary>
        /// The available view hosts discovered via MEF import
        /// </summary>
        [ImportMany(typeof(IViewHostInfo))]
        private IEnumerable<IViewHostInfo> _availableHosts;

        /// <summary>
        /// Imported view manager
        /// </summary>
        [Import("Virgo.Activity.Project.ViewManager", typeof(IViewManager))]
        private IViewManager viewManager;

        /// <summary>
        /// Attempts to find an appropriate view host, using the view info as selection criteria.
        /// </summary>
        /// <param name="view">The view for which to select a host</param>
        /// <returns>
        /// If the selection process can not choose a view host, an <see langword="null" /> result is returned
        /// </returns>
        public IViewHost SelectHost(IView view)
        {
            // A null view gets no host, and nothing below runs for it.
            if (view == null)
            {
                return null;
            }

            var viewInfo2 = view.ViewInfo as IViewInfo2;
            if (!string.IsNullOrEmpty(viewInfo2?.RequiredViewHostId))
            {
                // Check whether the specifically required view host exists in the available collection
                if (viewInfo2.RequiredViewHostId.ToLowerInvariant() == "none")
                {
                    // A required id of "none", in any letter case, keeps the view unhosted and
                    // skips the general search.
                    return null;
                }

                // The id match is exact and case-sensitive. If no host matches, the code falls
                // through to the general search instead of failing.
                var chosenHost = this._availableHosts.FirstOrDefault(h => h.HostId == viewInfo2.RequiredViewHostId);
                if (chosenHost != null)
                {
                    var createdHost = this.viewManager.GetViewHost(chosenHost);
                    createdHost.HostedView = view;
                    return createdHost;
                }
            }

            // Where and Select are deferred, so GetViewHost runs only for the first host that
            // accepts the view, and that host is returned.
            foreach (var host in this._availableHosts.Where(host => host.IsValidForView(view)).Select<IViewHostInfo, IViewHost>(host => this.viewManager.GetViewHost(host)))
            {
                host.HostedView = view;
                return host;
            }

            // This is reached only when no host was chosen. The unhosted device view then takes
            // its device straight from the associated object.
            if ((view is IDeviceView) && (view.AssociatedObject is FenveZa.Devices.IDevice))
            {
                (view as IDeviceView).ViewDevice = view.AssociatedObject as FenveZa.Devices.IDevice;
            }

            return null;
        }
    }
}
