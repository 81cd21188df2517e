/*
 * Base view model for one tab on a device dashboard, which hosts a homepage view model. Replacing
 * that model closes the old one and raises SelectionChanged. It then activates the new one,
 * refreshes the imported selection manager and lets the subclass update the title, subtitle and
 * image. Activate, deactivate, closing and closed calls are passed on to the hosted model when it
 * implements IViewEvents. Context menu commands come from the subclass and are cached until
 * invalidated or the tab closes.
 */
namespace FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using FenveZa.ActivityShell.Application.Objects;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Core;
    using FenveZa.Devices;
    using FenveZa.Services.UI.Views;
    using FenveZa.Virgo.Views.Common.SharedDashboard.Strings;
    using NLog;

    public abstract class DashboardTabViewModel : ViewModelBase, ISelectionProvider, IViewEvents
    {
        #region Private Properties

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor; being Lazy, the manager itself is
        /// resolved on the first Value access in the HomepageViewModel setter.
        /// </summary>
        [Import(typeof(ISelectionManager))]
        private Lazy<ISelectionManager> _selectionManager;

        private readonly DeviceType _deviceType;
        private string _title;
        private string _subTitle;
        private Uri _imageUri;
        private IDashboardDeviceView _homepageViewModel;
        private bool _isVisible;

        /// <summary>
        /// Cache behind ContextMenuItems; null means the commands are built on the next read.
        /// </summary>
        protected IEnumerable<ICommand> _contextMenuItems;

        protected Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructors and Destructors

        protected DashboardTabViewModel(DeviceType deviceType)
        {
            // Imports are satisfied before any subclass constructor body runs, so a subclass such
            // as DriveTabViewModel can assign HomepageViewModel, which uses the selection manager.
            IoC.SatisfyImports(this);

            _deviceType = deviceType;
            _isVisible = true;
        }

        #endregion

        public DeviceType DeviceType
        {
            get { return _deviceType; }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        public string SubTitle
        {
            get { return _subTitle; }
            set
            {
                if (_subTitle != value)
                {
                    _subTitle = value;
                    RaisePropertyChanged(() => SubTitle);
                }
            }
        }

        public string Tooltip { get; set; }

        public Uri ImageUri
        {
            get { return _imageUri; }
            set
            {
                if (_imageUri != value)
                {
                    _imageUri = value;
                    RaisePropertyChanged(() => ImageUri);
                    // IsImageVisible is derived from ImageUri, so bindings must be told it changed
                    // as well.
                    RaisePropertyChanged(() => IsImageVisible);
                }
            }
        }

        public bool IsImageVisible
        {
            get { return (ImageUri != null); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged(() => IsVisible);
                }
            }
        }

        public IDashboardDeviceView HomepageViewModel
        {
            get { return _homepageViewModel; }
            protected set
            {
                // Compared by reference: assigning the current instance again neither closes nor
                // reactivates it.
                if (_homepageViewModel != value)
                {
                    // closed the old HomepageViewModel
                    try
                    {
                        // On the first assignment the old model is null and nothing is closed; a
                        // failure while closing is logged and the swap continues.
                        var viewEvents = _homepageViewModel as IViewEvents;
                        if (viewEvents != null)
                        {
                            viewEvents.OnViewClosed();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }

                    // open the new HomepageViewModel
                    _homepageViewModel = value;
                    RaisePropertyChanged(() => HomepageViewModel);
                    // Raised after the field changes, so handlers that read CurrentSelection see
                    // the new model.
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, new SelectionChangedArgs(this));
                    }

                    try
                    {
                        var viewEvents = _homepageViewModel as IViewEvents;
                        if (viewEvents != null)
                        {
                            viewEvents.OnViewActivated();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                    
                    // Neither call is guarded, so an exception from either reaches the caller of
                    // the setter. When a subclass assigns this in its constructor,
                    // UpdateTabProperties runs there and must only read fields that are already
                    // set.
                    _selectionManager.Value.Refresh(this);
                    UpdateTabProperties();
                }
            }
        }

        public IEnumerable<ICommand> ContextMenuItems
        {
            get
            {
                // A null result is not cached, so a subclass that returns null is asked again on
                // every read.
                return _contextMenuItems ?? (_contextMenuItems = BuildContextMenuItems());
            }
        }

        /// <summary>
        /// Clears the cache without notification; bindings see new commands only when they read the
        /// property again.
        /// </summary>
        protected void InvalidateContextMenu()
        {
            _contextMenuItems = null;
        }

        protected void PopulateContextMenu()
        {
            _contextMenuItems = BuildContextMenuItems();
            // Unlike InvalidateContextMenu, this rebuilds at once and notifies bindings.
            RaisePropertyChanged("ContextMenuItems");
        }

        public event SelectionChangingHandler SelectionChanging;
        public event SelectionChangedHandler SelectionChanged;

        public abstract object CurrentSelection { get; set; }

        public object[] CurrentSelections { get; set; }

        public int SelectionCount
        {
            // Fixed at 1 whatever CurrentSelections holds.
            get { return 1; }
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Only activation catches and logs exceptions from the hosted model; the deactivate,
        /// closing and closed handlers let them propagate.
        /// </summary>
        public virtual void OnViewActivated()
        {
            if (HomepageViewModel is IViewEvents)
            {
                try
                {
                    ((IViewEvents)HomepageViewModel).OnViewActivated();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
            }
        }

        public virtual void OnViewDeactivated()
        {
            if (HomepageViewModel is IViewEvents)
            {
                ((IViewEvents)HomepageViewModel).OnViewDeactivated();
            }
        }

        public virtual void OnViewClosed()
        {
            if (HomepageViewModel is IViewEvents)
            {
                ((IViewEvents)HomepageViewModel).OnViewClosed();
            }
            // Fields are cleared directly rather than through the setter, so no selection event,
            // refresh or tab update follows closing.
            _homepageViewModel = null;
            _contextMenuItems = null;
        }

        public virtual void OnViewClosing(ViewClosingEventArgs args)
        {
            if (HomepageViewModel is IViewEvents)
            {
                ((IViewEvents)HomepageViewModel).OnViewClosing(args);
            }
        }

        /// <summary>
        /// The drive dashboard stores this number as its selected-slot argument and reselects the
        /// tab with the matching number when it rebuilds its tabs.
        /// </summary>
        public abstract int SlotNumber { get; }

        protected abstract IEnumerable<ICommand> BuildContextMenuItems();

        /// <summary>
        /// Called after every change of HomepageViewModel to refresh Title, SubTitle and ImageUri.
        /// </summary>
        protected abstract void UpdateTabProperties();
    }
}
