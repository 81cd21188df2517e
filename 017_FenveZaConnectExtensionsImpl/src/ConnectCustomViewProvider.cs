using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using FenveZa.Common.Utils.General;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using JetBrains.Annotations;
using NLog;

namespace FenveZa.Connect.Extensions.Impl {

    /// <summary>
    /// Custom view provider used to display dynamically generated views within ConnectStudio.
    /// </summary>
    [Export(typeof(IViewProvider))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class ConnectCustomViewProvider : IViewProvider {
        internal const string ViewProvideName = "ConnectCustomViewProvider";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Project manager
        /// </summary>
        [Import]
        public IProjectManager ProjectManager;

        /// <summary>
        /// All the view descriptors for all dynamically plugged in views.
        /// </summary>
        [ImportMany]
        public List<IConnectViewDescriptor> ViewDescriptors { get; set; }

        /// <summary>
        /// Initialises the provider from the imported view descriptors.
        /// </summary>
        /// <typeparam name="TViewInfo"></typeparam>
        public void Initialise<TViewInfo>() where TViewInfo : IViewInfo {
            var views = new List<IViewInfo>();
            Logger.Info("Discovering extension views...");
            // Throws if the imports were never satisfied and ViewDescriptors is still null; Views
            // stays unset until this finishes.
            foreach (var viewImportDescriptor in ViewDescriptors) {
                var viewInformation = CustomViewInfo.FromViewDescriptor(viewImportDescriptor);
                Logger.Info("...Discovered view with ID of " + viewInformation.ViewId);
                views.Add(viewInformation);
            }
            Views = views;
        }

        /// <summary>
        /// Gets the identifier of the view provider.
        /// </summary>
        public string ProviderName => ViewProvideName;

        /// <summary>
        /// gets all the view informations that are of the specified type.
        /// </summary>
        /// <typeparam name="TViewInfo"></typeparam>
        /// <returns></returns>
        public IEnumerable<TViewInfo> GetViewInfos<TViewInfo>() where TViewInfo : IViewInfo {
            // Views is null until Initialise has run, so calling this first throws when
            // enumerated.
            foreach (var viewInfo in Views) {
                if (viewInfo is TViewInfo) {
                    yield return (TViewInfo)viewInfo;
                }
            }
        }

        /// <summary>
        /// List of all views this provider is aware of
        /// </summary>
        public IEnumerable<IViewInfo> Views { get; private set; }

        public event EventHandler<ViewInfoEventArgs> ViewAdded;

        public event EventHandler<ViewInfoEventArgs> ViewRemoved;

        public event EventHandler<ViewEventArgs> ViewCreated;

        /// <summary>
        /// Creates the view that represents the specified view information object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="associatedObject">An object used to assist in creating the view. Typically the device.</param>
        /// <param name="arguments">Any associated arguments that should be passed to the view.</param>
        /// <returns></returns>
        public void CreateView(IViewInfo info, object associatedObject,
            IDictionary<string, object> arguments = null) {
            // InternalCreateView returns null on any failure, in which case no host control is
            // created.
            var view = InternalCreateView(info, associatedObject, arguments);
            if (view == null) {
                return;
            }
            var viewInfo = info as CustomViewInfo;
            // Create host control.
            var result = new ConnectCustomViewHostControlCached(view, viewInfo) {
                AssociatedObject = associatedObject,
                ViewInfo = info,
                DataContext = view
            };

            // Initialisation runs after the host control wraps the view but before ViewCreated, so
            // listeners see an initialised view.
            view.OnViewInitialised();
            
            ViewCreated?.Invoke(this, new ViewEventArgs(result));

        }

        private IConnectViewHost InternalCreateView([NotNull] IViewInfo info, object associatedObject,
            IDictionary<string, object> arguments = null) {
            Logger.Info("Creating view with id: " + info.ViewId);
            var info2 = info as IViewInfo2;
            var viewProviderInfo = info as CustomViewInfo;
            if (viewProviderInfo == null) {
                Logger.Error("Cannot create view as got unexpected ViewInfo type");
                return null;
            }

            if (viewProviderInfo.ViewDescriptor == null || viewProviderInfo.ViewDescriptor.TheView == null) {
                Logger.Error("Cannot create view as the actual view type is not set.");
                return null;
            }

            // This is the actual dynamic view. Created internally from the extension.
            IConnectViewHost view = null;
            try {
                // The view type must have a public parameterless constructor; a type not
                // implementing IConnectViewHost becomes null here rather than throwing.
                view = Activator.CreateInstance(viewProviderInfo.ViewDescriptor.TheView) as IConnectViewHost;
            }
            catch (Exception e) {
                Logger.Error(e, "An exception occured whilst creating an instance of the view.");
            }
            
            if (view == null) {
                Logger.Error("Failed to create instance of the view.");
                MessageDialog.Error(String.Format(Properties.Resources.FailedToLoadView, GetExtensionNameForObject(viewProviderInfo.ViewDescriptor)));

                return null;
            }
            //Inject MEF References in case users imports are not populated automatically since they are created manually.
            IoC.SatisfyImports(view);

            // Set up events for the view to request to open another view directly.
            var hostEvents = view as IConnectViewHostEvents;
            if (hostEvents != null) {
                // Handlers are attached to each created view and never detached in this class.
                hostEvents.OnOpenView += OnOpenViewRequested;

                // Backwards compatibility. Only subscribe to view host factory events if the view implements them.
                var viewHostFactoryEvents = view as IConnectViewHostEvents2;
                if (viewHostFactoryEvents != null) {
                    viewHostFactoryEvents.OnQueryViewExists += OnQueryViewExistsRequested;
                    viewHostFactoryEvents.OnCreateView += OnCreateViewRequested;
                }
            }

            // Get the device we're using to create this view.
            var ctDevice = associatedObject as IDevice;
            if (ctDevice != null) {
                view.Device = GetViewDevice(ctDevice);
            }
            else {
                var conDevice = associatedObject as IConnectDevice;
                if (conDevice != null) {
                    view.Device = conDevice;
                }
                else {
                    Logger.Warn("Failed to get device from associated object");
                }
            }
            var viewObject = view as ConnectViewUserControlBase;
            if (viewObject != null) {
                // Device is only set when the associated object is an IDevice or IConnectDevice;
                // otherwise the underlying device is null.
                ctDevice = view.Device?.UnderlyingDevice;
                // Inject all our required variables to the dynamically created view.
                viewObject.ViewDescriptor = viewProviderInfo.ViewDescriptor;
                viewObject.UnderlyingDevice = ctDevice;
                // Settings are keyed per project and device with the "View." prefix plus the
                // descriptor identifier, e.g. "View.Trend" for identifier "Trend".
                viewObject.Settings = new SettingsProvider(ProjectManager.CurrentProject, ctDevice,
                    "View." + viewObject.ViewDescriptor.Identifier);
                // Every view from this provider instance gets the same command manager.
                viewObject.CommandManager = SharedCommandManager;
                // Add the args if any were supplied.
                viewObject.ViewArguments = arguments ?? new Dictionary<string, object>();
                //Add Parameters that were Loaded from architect.
                //The explicit viewArguments can override the arguments from the project
                if(info2?.Arguments?.Count > 0) {
                    foreach(var arg in info2.Arguments) {
                        // Caller arguments win: a project argument is added only when its key is
                        // not already present.
                        if(!viewObject.ViewArguments.ContainsKey(arg.Key)) {
                            viewObject.ViewArguments.Add(arg);
                        }
                    }
                }
            }
            else {
                Logger.Warn("View is not derived from something I know.");
            }
            return view;
        }

        private void OnCreateViewRequested(object sender, CreateViewEventArgs e) {
            // The match is made against the imported descriptors, then the created view is looked
            // up in Views by the same identifier.
            if (ViewAvailableAndCompatible(e.ViewIdentifier, e.Device, out var descriptor)) {
                var viewToCreate = Views.FirstOrDefault(v => v.ViewId == descriptor.Identifier);
                if (viewToCreate != null) {
                    var view = InternalCreateView(viewToCreate, e.Device, e.ViewArguments);
                    // Left unset when the view is unknown or incompatible, so the requester sees
                    // no result rather than an exception.
                    e.Result = view;
                }
            }
        }

        private void OnQueryViewExistsRequested(object sender, QueryViewExistsEventArgs e) {
            if (e == null) {
                return;
            }

            if (ViewAvailableAndCompatible(e.ViewIdentifier, e.Device, out var descriptor)) {
                e.Descriptor = descriptor;
            }
        }

        private bool ViewAvailableAndCompatible(string viewIdentifier, IConnectDevice device,
            out IConnectViewDescriptor descriptor) {
            // The first descriptor with the identifier wins if several share it.
            var matchingDescriptor = ViewDescriptors.FirstOrDefault(d => d.Identifier == viewIdentifier);
            if (matchingDescriptor != null) {
                var supportedDevices = matchingDescriptor.SupportedDevices;
                // A descriptor with no SupportedDevices list is treated as compatible with every
                // device.
                bool compatible = (supportedDevices == null ||
                                   Products.IsOneOf(device.Classifier, supportedDevices));
                if (compatible) {
                    descriptor = matchingDescriptor;
                    return true;
                }
            }

            descriptor = null;
            return false;
        }

        void OnOpenViewRequested(object sender, OpenViewEventArgs e) {
            if (e == null) {
                return;
            }

            // Views open in the active workspace only; with none, Success keeps whatever value it
            // had.
            var workspaceManager = IoC.TryGetInstance<IGlobalWorkspaceManager>()?.ActiveWorkspace;
            if (workspaceManager != null) {
                e.Success = workspaceManager.OpenView(e.ViewId, e.Context, e.Arguments);
            }
        }

        /// <summary>
        /// Get the connect device imp from the underlying device
        /// </summary>
        /// <returns></returns>
        private IConnectDevice GetViewDevice(IDevice dev) {
            Requires.NotNull(dev, "dev");
            return dev != null ? ConnectDeviceImpl.Create(dev) : null;
        }

        private string GetExtensionNameForObject([CanBeNull] object o) {
            if (o == null) {
                return string.Empty;
            }
            var associatedAssembly = Assembly.GetAssembly(o.GetType());
            if (associatedAssembly != null) {
                var attribute = ConnectExtensionAttribute.FromAssembly(associatedAssembly);
                if (!string.IsNullOrEmpty(attribute?.ExtensionName)) {
                    return attribute.ExtensionName;
                }

                var assemblyName = associatedAssembly.GetName();
                return assemblyName.Name + ", V" + assemblyName.Version;
            }
            return Impl.Properties.Resources.Unknown;
        }

        #region Implementation of IViewProvider

        /// <summary>
        /// Attempts to release the view.
        /// </summary>
        /// <param name="view"></param>
        public void ReleaseView(IView view) {
            // Exceptions from an extension's Dispose are logged and swallowed so releasing a view
            // never throws.
            if (view is IDisposable disposable) {
                try {
                    disposable.Dispose();
                }
                catch (Exception e) {
                    Logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Not Supported.
        /// </summary>
        /// <param name="hostInfo"></param>
        /// <returns></returns>
        public IViewHost GetViewHost(IViewHostInfo hostInfo) => null;

        /// <summary>
        /// Shared command manager.
        /// </summary>
        private IConnectCommandManager SharedCommandManager { get; } = new ConnectCommandManager();

        #endregion
    }
}
