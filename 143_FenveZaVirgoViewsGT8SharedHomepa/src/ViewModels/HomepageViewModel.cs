/*
 * Backs a device homepage: Initialise stores the device, resolves a view manager, view-info finder
 * and command finder from the container by names each subclass supplies, then fills the drive and
 * file command lists and the tool and view lists. It then raises change notification for all
 * properties and a selection-changed event. For selection, the homepage reports its device as the
 * one selection. OnViewClosed empties the lists and drops the device, host and services, so the
 * instance needs Initialise again to rebuild them.
 */
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.GT8.SharedHomepage.Imports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace FenveZa.Virgo.Views.GT8.SharedHomepage.ViewModels
{
    public abstract class HomepageViewModel : ViewModelBase, ISelectionProvider, IDashboardDeviceView, IViewEvents
    {
        #region Declarations...

        /// <summary>
        /// Null until Initialise runs and again after OnViewClosed; both populate methods read
        /// these.
        /// </summary>
        private IViewManager _viewManager;
        private IViewInfoFinder _viewInfoFinder;
        private ICommandFinder _commandFinder;

        #endregion

        /// <summary>
        /// Container names that Initialise uses to pick the concrete services for each subclass.
        /// </summary>
        protected abstract string ViewManagerName { get; }
        protected abstract string ViewInfoFinderName { get; }
        protected abstract string CommandFinderName { get; }

        protected HomepageViewModel()
        {
        }

        #region Public Properties...
        public CommandCollection DriveCommands { get; protected set; }

        public CommandCollection FileCommands { get; protected set; }

        public Collection<ViewInfoAndCommand> DriveTools { get; protected set; }

        public Collection<ViewInfoAndCommand> DriveViews { get; protected set; }
        #endregion

        #region ISelectionProvider Implementation ...
        public void Clear()
        {
            throw new NotImplementedException();
        }

        #region CurrentSelection

        public object CurrentSelection
        {
            get
            {
                // NOTE: SelectionPane requires a selection, so return the device
                return Device;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region CurrentSelections
        public object[] CurrentSelections
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region Selection Count
        /// <summary>
        /// Identifies the number of selections in the selection provider.
        /// </summary>
        public int SelectionCount
        {
            // Fixed at one, matching the single device that CurrentSelection returns.
            get { return 1; }
        }
        #endregion

        #region SelectionChanging
        public event SelectionChangingHandler SelectionChanging;
        #endregion

        #region SelectionChanged
        public event SelectionChangedHandler SelectionChanged;
        #endregion
        #endregion

        #region IDashboardDeviceView implementation

        #region Device
        public IDevice Device { get; private set; }

        /// <summary>
        /// Order matters: the device and services are set before the populate calls, and the lists
        /// are filled before notifications and the selection event, so listeners see populated
        /// collections.
        /// </summary>
        public virtual void Initialise(IDevice device)
        {
            Device = device;
            _viewManager = IoC.GetInstance<IViewManager>(ViewManagerName);
            _viewInfoFinder = IoC.GetInstance<IViewInfoFinder>(ViewInfoFinderName);
            _commandFinder = IoC.GetInstance<ICommandFinder>(CommandFinderName);

            PopulateDeviceControlCommands();
            PopulateAvailableTools();

            RaiseAllPropertiesChanged();
            // Raised only when a handler is attached; the args wrap this view model.
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedArgs(this));
            }
        }
        #endregion

        #region Host
        public IDashboardHost Host { private get; set; }
        #endregion
        #endregion

        #region Public Methods ...
        /// <summary>
        /// Virtual so a subclass can change the command lists; it needs the command finder that
        /// Initialise resolves, and before that call the finder is null.
        /// </summary>
        public virtual void PopulateDeviceControlCommands()
        {
            DriveCommands = _commandFinder.GetDriveCommands();
            FileCommands = _commandFinder.GetFileCommands();
        }
        #endregion

        #region Private Methods ...
        private void PopulateAvailableTools()
        {
            // Two queries of the same finder against the same device, split by ViewInfoType.
            DriveTools = _viewInfoFinder.GetViewInfoAndCommands(ViewInfoType.Tool, _viewManager, Device);
            DriveViews = _viewInfoFinder.GetViewInfoAndCommands(ViewInfoType.View, _viewManager, Device);
        }
        #endregion

        #region Helper Methods ...
        /// <summary>
        /// Disposes only items implementing IDisposable; other items and a null list are ignored.
        /// </summary>
        protected void ListDispose(IEnumerable<object> list)
        {
            if (list != null)
                foreach (var disposable in list.OfType<IDisposable>())
                {
                    disposable.Dispose();
                }
        }
        #endregion

        #region IViewEvents support...
        public virtual void OnViewActivated()
        {
        }
        public virtual void OnViewDeactivated()
        {
        }
        public virtual void OnViewClosing(ViewClosingEventArgs args)
        {
        }
        public virtual void OnViewClosed()
        {
            // Null-conditional clears allow closing before Initialise created the lists; the
            // references are then dropped so the closed homepage holds no device or services.
            DriveCommands?.Clear();
            FileCommands?.Clear();

            DriveTools?.Clear();
            DriveViews?.Clear();

            Device = null;
            Host = null;
            _viewInfoFinder = null;
            _viewManager = null;
            _commandFinder = null;
        }
        #endregion
    }
}
