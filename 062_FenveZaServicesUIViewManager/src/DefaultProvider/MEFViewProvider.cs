namespace FenveZa.Services.UI.ViewManager.DefaultProvider
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.Core;
    using FenveZa.Services.UI.Views;

    /// <summary>
    /// Provides a default provider of views.
    /// </summary>
    /// <remarks>
    /// This 'provider' fulfills a dual function in that:
    /// 1) It determines and hands back view infos from all view infos
    /// 2) It manages the creation and destruction of views.
    /// The latter function is implemented because it's committed to the few (if any) exceptions based approach.
    /// This is still correct, since non-MEF providers must still be able to report their own views.
    /// </remarks>
    [Export(typeof(IViewProvider))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MEFViewProvider : IViewProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MEFViewProvider" /> class.
        /// </summary>
        public MEFViewProvider()
        {
        }

        /// <summary>
        /// All views available to be constructed
        /// </summary>
        [ImportMany(typeof(IViewInfo))]
        private IEnumerable<Lazy<IViewInfo>> _allViews;

        /// <summary>
        /// List of previously created Views
        /// </summary>
        private List<IViewInfo> _views;

        /// <summary>
        /// Gets or sets the list of tracked views - those using this provider
        /// </summary>
        private List<Lazy<IView>> TrackedViews { get; } = new List<Lazy<IView>>();

        /// <summary>
        /// Gets the view templates defined by this provider
        /// </summary>
        /// <value>
        /// The views.
        /// </value>
        /// <remarks>
        /// The ViewTemplatePart implementation depends upon there being one, and only one,
        /// part source (usually this) for the underlying view templates
        /// </remarks>
        public IEnumerable<IViewInfo> Views => this._views;

        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        /// <value>
        /// The name of the provider.
        /// </value>
        public string ProviderName => "MEFViewProvider";

        /// <summary>
        /// Initialise all of the view templates part for the specific IViewInfo type
        /// and create a single list of available viewInfo objects for this type.
        /// </summary>
        /// <typeparam name="TViewInfo">Type of the desired view info type</typeparam>
        public void Initialise<TViewInfo>() where TViewInfo : IViewInfo
        {
            // The list is rebuilt on each call, and Views stays null until the first call.
            this._views = new List<IViewInfo>();

            // Get all view templates from each view template part and send them up as viewInfo objects
            foreach (var viewInfo in this._allViews)
            {
                // Reading Value creates each view info export. The filter uses its runtime type.
                if (viewInfo.Value is TViewInfo)
                {
                    this._views.Add(viewInfo.Value);
                }
            }
        }

        /// <summary>
        /// Creates an instance the specific view type identified by instance of IViewInfo
        /// </summary>
        /// <param name="info">Info object containing view info</param>
        /// <param name="associatedObject">The object being associated with the view</param>
        /// <param name="arguments">Optional dictionary of arguments which may be used during the view creation or setup.</param>
        public void CreateView(
            IViewInfo info,
            object associatedObject,
            IDictionary<string, object> arguments = default)
        {
            // Determine whether the info object is requesting a shared view
            var viewId = info.ViewId;
            // Several infos can share one ViewImplId and so resolve to one export. Whether each
            // request gives the same instance depends on that export's creation policy.
            if (info is IViewInfoSharedView infoShared)
            {
                // For Shared views all instances use same view, but come from the parent view info using Parent string ID
                viewId = infoShared.ViewImplId;
            }

            // Request view from MEF, retaining the lazy handle to allow MEF management of
            // singleton types
            var exportedView = SystemInstances.MEFContainer.GetExport<IView>(viewId);
            // MEF's GetExport throws when there is not exactly one export for the id, so a missing
            // or duplicated id ends up in the caller's catch.
            var view = exportedView.Value;

            // An instance of the object was returned - declared as an export though, it is likely
            // that the view does not match the export ID - (how to test for this? exported type is
            // a kind of Lazy, so may not hold any real type info).
            if (view != null)
            {
                // Maintain track of the views MEF is providing, in order that tests can ensure
                // only one item of each shared view type is instantiated
                this.TrackedViews.Add(exportedView);

                // Provide all object references that will be important to the view
                view.AssociatedObject = associatedObject;
                view.ViewInfo = info;

                // A null argument set becomes an empty dictionary, so the view info arguments
                // below can always be added.
                view.Arguments = arguments ?? new Dictionary<string, object>();

                // This type of view info is able to add arguments, above and beyond the baseline provided
                if (info is IViewInfo2 viewInfo)
                {
                    // With null Arguments, Count() gives null and the comparison is false, so
                    // nothing is added.
                    if (viewInfo.Arguments?.Count() > 0)
                    {
                        foreach (var argument in viewInfo.Arguments)
                        {
                            // Caller arguments win over view info defaults with the same key. For
                            // example, caller {Mode:A} with info {Mode:B, X:1} gives {Mode:A,
                            // X:1}.
                            if (!view.Arguments.ContainsKey(argument.Key))
                            {
                                view.Arguments.Add(argument);
                            }
                        }
                    }
                }

                // Target view info is a kind of class factory, so that multiple instances may be constructed.
                // In order for all creations of a particular type to be tracked and handled correctly, make sure that
                // the manager tracks all view creations
                this.ViewCreated?.Invoke(this, new ViewEventArgs(view));
            }
            else
            {
                // When no instance comes back, the export is not tracked and ViewCreated is not
                // raised.
                NLog.LogManager.GetCurrentClassLogger().Error("Failed to create instance of view '{0}'. Likely to be an activation error.", info.ViewId);
            }
        }

        /// <summary>
        /// Generates a collection of view info objects which match the specified type
        /// </summary>
        /// <typeparam name="TViewInfo">The type of view info required</typeparam>
        /// <returns>The collection of view infos</returns>
        /// <remarks>
        /// Implementation takes advantage of generic covariance
        /// </remarks>
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>() where TViewInfo : IViewInfo
        {
            // This is deferred, so _views is read when the result is enumerated, not when the
            // method is called.
            foreach (var info in this._views)
            {
                if (info is TViewInfo)
                {
                    yield return (TViewInfo)info;
                }
            }
        }

        /// <summary>
        /// Releases a previously created view
        /// </summary>
        /// <param name="view">The instance to be released</param>
        public void ReleaseView(IView view)
        {
            // Check whether MEF is tracking this view
            var trackedView = this.TrackedViews.FirstOrDefault(l => l.Value == view);

            // If found then release it from MEF manager, which will ensure Dispose() is called
            if (trackedView != null)
            {
                // The match is by reference. A view that this provider did not create is ignored.
                SystemInstances.MEFContainer.ReleaseExport(trackedView);
                this.TrackedViews.Remove(trackedView);
            }
        }

        public IViewHost GetViewHost(IViewHostInfo hostInfo)
        {
            // Request the host export from MEF
            var trackedView = SystemInstances.MEFContainer.GetExport<IView>(hostInfo.HostId);

            // If it is a host then track it, so that it can be released later
            var host = trackedView?.Value as IViewHost;
            // Only exports that are hosts are tracked. Anything else gives null, and GetExport
            // throws when the id has no single export.
            if (host != null)
            {
                this.TrackedViews.Add(trackedView);
            }

            return host;
        }

        /// <summary>
        /// Occurs when a new view info is created, and available for display
        /// </summary>
        /// <remarks>
        /// Although MEF provider, no static list of view types is avaialble at start up and list of views
        /// updated periodically to take account of new views.
        /// </remarks>
        public event EventHandler<ViewInfoEventArgs> ViewAdded;

        public event EventHandler<ViewInfoEventArgs> ViewRemoved;

        /// <summary>
        /// Occurs when a new view object is constructed and ready for display
        /// </summary>
        public event EventHandler<ViewEventArgs> ViewCreated;
    }
}
