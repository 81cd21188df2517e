using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.GT8.SharedHomepage.Imports;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.ViewModels
{
    /// <summary>
    /// This ViewModel implements a list of available TOOLS and VIEWS.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "1", Justification = "The UISelectionContract requires an args already named sender, this convention therefore controls the naming for the e in the event handler")]
    public abstract class HomepageViewModel : ViewModelBase, ISelectionProvider, IDashboardDeviceView
    {
        #region Fields

        /// <summary>
        /// Get the Instance of the IViewManager (Virgo specific interface)
        /// </summary>
        private IViewManager _viewManager;

        /// <summary>
        /// Get the Instance of the IViewInfoFinder (Virgo specific interface)
        /// </summary>
        private IViewInfoFinder _viewInfoFinder;

        /// <summary>
        /// Get the Instance of the ICommandFinder (Virgo specific interface)
        /// </summary>
        private ICommandFinder _commandFinder;

        #endregion
        
        #region Properties

        /// <summary>
        /// Name of the IViewManager export to resolve; each derived page picks its own
        /// implementation by this name.
        /// </summary>
        protected abstract string ViewManagerName { get; }

        protected abstract string ViewInfoFinderName { get; }

        protected abstract string CommandFinderName { get; }

        /// <summary>
        /// Gets a value indicating Drive actions to be displayed
        /// </summary>
        public CommandCollection DriveCommands { get; protected set; }

        /// <summary>
        /// Gets a value indicating File actions to be displayed
        /// </summary>
        public CommandCollection FileCommands { get; protected set; }

        public Collection<ViewInfoAndCommand> DriveTools { get; protected set; }

        public Collection<ViewInfoAndCommand> DriveViews { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// This provider exposes a single fixed selection, so clearing is not supported.
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The selection is always the device given to Initialise, and it is null before that call;
        /// setting it throws.
        /// </summary>
        public object CurrentSelection
        {
            get
            {
                return Device;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public object[] CurrentSelections
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Always reports one selection, even before Initialise has set a device.
        /// </summary>
        public int SelectionCount
        {
            get
            {
                return 1;
            }
        }

        #endregion

        #region Events

        public event SelectionChangingHandler SelectionChanging;

        public event SelectionChangedHandler SelectionChanged;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HomepageViewModel"/> class.
        /// </summary>
        protected HomepageViewModel()
        {
        
        }

        /// <summary>
        /// Gets the Device for this view model.
        /// </summary>
        public IDevice Device { get; private set; }

        #region IDashboardDeviceView Interface
        /// <summary>
        /// Initialiases the View and the Device.
        /// </summary>
        /// <param name="device">The device</param>
        public virtual void Initialise(IDevice device)
        {
            Device = device;

            // The finders must be resolved before the Populate calls below, because those calls
            // use them and would fail on null fields.
            _viewManager = IoC.GetInstance<IViewManager>(this.ViewManagerName);
            _viewInfoFinder = IoC.GetInstance<IViewInfoFinder>(this.ViewInfoFinderName);
            _commandFinder = IoC.GetInstance<ICommandFinder>(this.CommandFinderName);

            // Both collections must be filled before RaiseAllPropertiesChanged, so that bindings
            // read the new lists rather than null.
            PopulateDeviceControlCommands();
            PopulateAvailableTools();

            RaiseAllPropertiesChanged();

            // SelectionChanged is raised last so that listeners reading CurrentSelection see the
            // device and the finished lists.
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedArgs(this));
            }
        }

        /// <summary>
        /// Sets the Host
        /// </summary>
        public IDashboardHost Host { private get; set; }

        /// <summary>
        /// Populates the device control commands.
        /// </summary>
        public virtual void PopulateDeviceControlCommands()
        {
            // Each call builds a new collection, so calling this again replaces the lists instead
            // of adding to them.
            this.DriveCommands = _commandFinder.GetDriveCommands();
            this.FileCommands = _commandFinder.GetFileCommands();
        }

        /// <summary>
        /// Populates the available tools and views.
        /// </summary>
        private void PopulateAvailableTools()
        {
            // Both lists use the same view manager and device; an entry goes into only one of
            // them, depending on its category.
            this.DriveTools = _viewInfoFinder.GetViewInfoAndCommands(ViewInfoType.Tool, _viewManager, Device);
            this.DriveViews = _viewInfoFinder.GetViewInfoAndCommands(ViewInfoType.View, _viewManager, Device);
        }
        #endregion
    }
}
