namespace FenveZa.Services.UI.ViewManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;

    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.Services.UI.Views;

    using NLog;

    /// <summary>
    /// Provides a MEF implementation of the <see cref="IViewManager" />. When implemented, sets a global <see cref="IViewManager" /> for an assembly.
    /// </summary>
    [Export(typeof(IViewManager))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewManager : IViewManager, INotifyPropertyChanged
    {
        #region Logging

        /// <summary>
        /// Logger class
        /// </summary>
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewManager" /> class.
        /// </summary>
        public ViewManager()
        {
            // MEF fills the providers after construction. Every member that walks them needs
            // composition to be done first.
            this._viewProviders = null;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises Property Changed Event for the propertyName Property
        /// </summary>
        /// <param name="propertyName">Property to be nominated.</param>
        protected void RaisePropertyChangedEvent(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Occurs when a new document is created (e.g. when a new view is created)
        /// </summary>
        public event EventHandler<ViewEventArgs> ViewCreated;

        /// <summary>
        /// Gets the view infos available for creation through the view manager.
        /// </summary>
        /// <value>
        /// The available views.
        /// </value>
        public IEnumerable<IViewInfo> AvailableViews => _availableViews;

        /// <summary>
        /// Gets or sets the list of view providers
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IViewProvider>> _viewProviders;

        /// <summary>
        /// List of previously created view templates
        /// </summary>
        private List<IViewInfo> _availableViews;

        /// <summary>
        /// Initialise all of the Providers and
        /// create a single list of available viewInfo object
        /// </summary>
        /// <typeparam name="TViewInfo">Type of the desired view info type</typeparam>
        public void Initialise<TViewInfo>() where TViewInfo : IViewInfo
        {
            // The list is replaced on each call. Until the first call it is null, so lookups and
            // the provider add and remove handlers depend on Initialise having run.
            _availableViews = new List<IViewInfo>();
            Logger.Debug("Initialise ViewManager for view type {0}.", typeof(TViewInfo));

            // Get view info from all view providers and add to views dictionary
            foreach (var viewProvider in this._viewProviders)
            {
                try
                {
                    // The provider is initialised before handlers are attached and before Views is
                    // read. A provider that throws here adds no views and gets no handlers.
                    viewProvider.Value.Initialise<TViewInfo>();

                    viewProvider.Value.ViewAdded += this.OnProviderViewAdded;
                    viewProvider.Value.ViewRemoved += this.OnProviderViewRemoved;

                    // Send ViewCreation events up chain
                    viewProvider.Value.ViewCreated += this.OnProviderViewCreated;

                    // Views is read only after the provider's Initialise, because the default
                    // provider builds that list there.
                    _availableViews.AddRange(viewProvider.Value.Views);
                    Logger.Debug("Initialise ViewProvider {0}. Total accumulated available views: {1}", viewProvider.Value.ToString(), _availableViews.Count);
                }
                catch (Exception ex)
                {
                    // A failing provider is logged and skipped, and the remaining providers still
                    // load.
                    Logger.Error("Error initialising View Provider - " + (viewProvider.IsValueCreated ? viewProvider.Value.ProviderName : "(not constructed)") + ". Error - " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Fetches a view info object with the specified view ID
        /// </summary>
        /// <param name="viewId">The view ID.</param>
        /// <returns>The <see cref="IViewInfo" /> matching the ID, or <see langword="null" />, if no matching view exists</returns>
        public IViewInfo GetViewInfo(string viewId)
        {
            // This returns the first exact, case-sensitive match, so a duplicate id later in the
            // list is never returned.
            return _availableViews.FirstOrDefault(vi => vi.ViewId == viewId);
        }

        /// <summary>
        /// Fetches a view info object with the specified view ID, returning the view info object as the specified type.
        /// </summary>
        /// <typeparam name="TViewInfo">The type of view info object (that is, the type of parent object) requried</typeparam>
        /// <param name="viewId">The view ID.</param>
        /// <returns>
        /// The <see cref="IViewInfo" /> matching the ID and type, or <see langword="null" />,
        /// if no matching view exists
        /// </returns>
        public TViewInfo GetViewInfo<TViewInfo>(string viewId) where TViewInfo : class, IViewInfo
        {
            // This gives null both when no id matches and when the first match is not a TViewInfo.
            // Later infos with the same id are not tried.
            return _availableViews.FirstOrDefault(vi => vi.ViewId == viewId) as TViewInfo;
        }

        /// <summary>
        /// Creates an instance of the view  from the passed view info template.
        /// </summary>
        /// <param name="viewInfo">Info object containing view info</param>
        /// <param name="associatedObject">The <see cref="Object" />, which the view will relate to in some way. Typically, this is a device (IDevice) or a drive (IDrive)</param>
        /// <param name="arguments">Optional dictionary of arguments which may be used during the view creation or setup.</param>
        public void CreateView(IViewInfo viewInfo, object associatedObject, IDictionary<string, object> arguments)
        {
            Logger.Info("CreateView: IViewInfo.ViewId={0}, ProviderName={1}", viewInfo.ViewId, viewInfo.ProviderName);
            // The provider is chosen by exact name, and the first match wins. Reading ProviderName
            // creates each lazy provider it passes.
            var viewProvider = this._viewProviders.FirstOrDefault(p => p.Value.ProviderName == viewInfo.ProviderName);

            if (viewProvider != null)
            {
                try
                {
                    // Requests view provider to construct view, havig passed all of it's information 
                    viewProvider.Value.CreateView(viewInfo, associatedObject, arguments);
                }
                catch (Exception exception)
                {
                    // Creation errors are shown to the user and not rethrown, so the caller gets
                    // no failure signal.
                    Logger.Error(exception, "Exception thrown during view creation");

                    // Failed to create the view, so ensure that the error is reported to the user...
                    MessageDialog.Error(
                        exception,
                        Properties.SR.ErrorOpeningView,
                        null);
                }
            }
            else
            {
                // An unknown provider name is only logged, and no dialog is shown.
                Logger.Error("No view provider found for view ID " + viewInfo.ViewId);
            }
        }

        /// <summary>
        /// Gets all <see cref="IViewInfo" />s of the requested type
        /// </summary>
        /// <typeparam name="TViewInfo">The type of the <see cref="IViewInfo" /> required</typeparam>
        /// <returns>The list of <see cref="IViewInfo" />s</returns>
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>() where TViewInfo : IViewInfo
        {
            // This asks the providers directly rather than the cached list, so it reflects their
            // current state. Duplicates across providers are kept.
            var result = new List<TViewInfo>();
            foreach (var viewProvider in this._viewProviders)
            {
                result.AddRange(viewProvider.Value.GetViewInfos<TViewInfo>());
            }

            return result;
        }

        /// <summary>
        /// Gets all <see cref="IViewInfo" />s of the requested type
        /// </summary>
        /// <typeparam name="TViewInfo">The type of the <see cref="IViewInfo" /> required</typeparam>
        /// <param name="forObject">The <see cref="Object" />, which the view will relate to in some way. Typically, this is a device (IDevice) or a drive (IDrive)</param>
        /// <returns>
        /// The list of <see cref="IViewInfo" />s
        /// </returns>
        /// <remarks>
        /// This overload provides a lambda to better filter the found view infos, according to the object type and settings currently applied
        /// </remarks>
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>(object forObject) where TViewInfo : IViewInfo
        {
            var result = new List<TViewInfo>();
            foreach (var viewProvider in this._viewProviders)
            {
                // Only IViewProvider2 providers filter by the object. Other providers contribute
                // every info of the type, unfiltered.
                if (viewProvider.Value is IViewProvider2 provider2)
                {
                    result.AddRange(provider2.GetViewInfos<TViewInfo>(forObject));
                }
                else
                {
                    result.AddRange(viewProvider.Value.GetViewInfos<TViewInfo>());
                }
            }

            return result;
        }

        /// <summary>
        /// Occurs when a new view is available to open
        /// </summary>
        /// <remarks>
        /// Allows other components to update menus and navigation panels etc in response
        /// </remarks>
        public event EventHandler<ViewInfoEventArgs> AvailableViewAdded;

        public event EventHandler<ViewInfoEventArgs> AvailableViewRemoved;

        /// <summary>
        /// Handlers the ViewCreated event manages by the <see cref="IViewProvider" />
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event arguments</param>
        private void OnProviderViewCreated(object sender, ViewEventArgs e)
        {
            if (e.View is null)
            {
                // The default provider raises ViewCreated inside its CreateView. So this exception
                // reaches the try in CreateView above and ends in the error dialog.
                throw new NullReferenceException("No constructed view passed back from provider");
            }

            // Track creation, so that any default and common initialisation can be performed, allowing
            // view implementations to just perform implementation specific actions.
            Logger.Info("ViewProviderViewCreated: Id={0}", e.View.ViewInfo?.ViewId ?? "?");

            // Subscribers see this manager as the sender, not the provider.
            this.ViewCreated?.Invoke(this, new ViewEventArgs(e.View));
        }

        /// <summary>
        /// View Provider periodicially scans for removed viewinfos and distributes appropriately.
        /// Removed infos are dropped from the available list at this level
        /// then distribtued oto the subscribers via event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event info containing viewinfo</param>
        private void OnProviderViewRemoved(object sender, ViewInfoEventArgs e)
        {
            // The list is updated before the event, so subscribers reading AvailableViews see the
            // removal. Only the first equal entry is removed.
            this._availableViews.Remove(e.ViewInfo);
            this.AvailableViewRemoved?.Invoke(this, e);
        }

        /// <summary>
        /// View Provider periodicially scans for new viewinfos and distributes appropriately.
        /// New infos are added to the available list at this level
        /// then distribtued oto the subscribers via event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event info containing viewinfo</param>
        private void OnProviderViewAdded(object sender, ViewInfoEventArgs e)
        {
            // The info is added before the event is raised. There is no duplicate check.
            this._availableViews.Add(e.ViewInfo);
            this.AvailableViewAdded?.Invoke(this, e);
        }

        /// <summary>
        /// Releases a previously created <see cref="IView" />, by requesting the View provider perform any necessary cleanup / garbage collection.
        /// </summary>
        /// <param name="view">The view to be released</param>
        public void ReleaseView(IView view)
        {
            if (view is IViewHost host)
            {
                // For a host, the hosted view is released through its own provider first, then the
                // host itself through the default provider that tracked it.
                this.InternalReleaseView(host.HostedView, host.HostedView?.ViewInfo?.ProviderName);
                this.InternalReleaseView(host, "MEFViewProvider");
            }
            else
            {
                this.InternalReleaseView(view, view?.ViewInfo?.ProviderName);
            }
        }

        /// <summary>
        /// Performs the work of the Release View function basedon the provider name
        /// </summary>
        /// <param name="view">view to be released</param>
        /// <param name="providerName">Name of the view's provider.</param>
        private void InternalReleaseView(IView view, string providerName = null)
        {
            // A null name falls back to the default provider. A name that matches no provider
            // releases nothing.
            var name = providerName ?? "MEFViewProvider";
            this._viewProviders.FirstOrDefault(vp => vp.Value.ProviderName == name)?.Value.ReleaseView(view);
        }

        /// <summary>
        /// The first provider that returns a non-null host wins. The result is null if none does.
        /// </summary>
        public IViewHost GetViewHost(IViewHostInfo hostInfo)
        {
            foreach (var provider in this._viewProviders)
            {
                var viewHost = provider.Value.GetViewHost(hostInfo);
                if (viewHost != null)
                {
                    return viewHost;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a new instance of the type of the view info under the id (which has a parameterless constructor, as the
        /// MEF-exported view infos have) and adds the arguments to its own; null when no view has the id or it is no TViewInfo.
        /// </summary>
        public TViewInfo CreateViewInfo<TViewInfo>(string viewId, IDictionary<string, object> arguments) where TViewInfo : class, IViewInfo
        {
            var template = this.GetViewInfo(viewId);
            var viewInfo = template == null ? null : Activator.CreateInstance(template.GetType()) as TViewInfo;
            var created = viewInfo as IViewInfo2;
            if (created?.Arguments != null && arguments != null)
            {
                foreach (var argument in arguments)
                {
                    created.Arguments[argument.Key] = argument.Value;
                }
            }

            return viewInfo;
        }
    }
}
