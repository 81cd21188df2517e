using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Threading;
using FenveZa.ActivityShell.Application.Files;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Core.OEM;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.Projects.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Web;

namespace FenveZa.Virgo.Project.ProjectLandingView.ViewModels
{
    /// <summary>
    /// The contract name must match ViewId and the view info's ViewId so the view provider can pair
    /// them; NonShared gives each opened view its own instance.
    /// </summary>
    [Export("Virgo.UI.Views.ProjectWorkspace.Landing", typeof(IProjectWorkspaceView))]
    [Export("Virgo.UI.Views.ProjectWorkspace.Landing", typeof(IView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : ViewModelBase, IProjectWorkspaceView, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Static so the launcher info and the links manager setup run once per process, however
        /// many landing views are created.
        /// </summary>
        private static bool _hasInitWebHelper;
        private WebLinksManager _wlm;



        #region MEF imports
        /// <summary>
        /// The CommandManager for main Application.
        /// </summary>
        [Import]
        private ICommandManager _commandManager;

        [Import]
        private IRecentFileManager _recentFileManager;

        /// <summary>
        /// The shared project manager instance.
        /// </summary>
        [Import]
        private IProjectManager _projectManager;

        /// <summary>
        /// AllowDefault leaves this null when no user settings are exported, and the banner code
        /// then skips persistence.
        /// </summary>
        [Import("UserSettings", typeof (ISettings), AllowDefault = true)]
        private ISettings _userSettings;
#endregion

        /// <summary>
        /// Stored as 0 to show the banner and 1 once it has been dismissed.
        /// </summary>
        private const string BannerUserSetting = "app.ui.project.showgettingstartedbanner";

        private bool _isProjectLoaded;
        private bool _showBanner = true;

        private ICommand _launchTourCommand;
        private ICommand _dismissBannerCommand;

        /// <summary>
        /// Occurs when the title changed.
        /// </summary>
        public event EventHandler TitleChanged;

        /// <summary>
        /// Gets or sets the action section view model.
        /// </summary>
        public ActionSectionViewModel ActionSection
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the drive action section view model.
        /// </summary>
        public DriveActionSectionViewModel DriveActionSection
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the recent section view model.
        /// </summary>
        public RecentSectionViewModel RecentSection
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the associated object.
        /// </summary>
        public object AssociatedObject
        {
            get;
            set;
        }

        /// <summary>
        /// Gets whether this instance is initialised.
        /// </summary>
        public bool IsInitialised
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the unique id.
        /// </summary>
        public Guid UniqueId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the arguments.
        /// </summary>
        public IDictionary<string, object> Arguments
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the launch tour command.
        /// </summary>
        public ICommand LaunchTourCommand
        {
            get
            {
                return _launchTourCommand ?? (_launchTourCommand = new DelegateCommand(OnLaunchTour));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a special build.
        /// </summary>
        public bool IsSpecialBuild { get; private set; }

        /// <summary>
        /// Gets the dismiss banner command.
        /// </summary>
        public ICommand DismissBannerCommand
        {
            get
            {
                return _dismissBannerCommand ?? (_dismissBannerCommand = new DelegateCommand(OnDismissBanner));
            }
        }

        public WebLinksCollection WebLinks { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show the banner.
        /// </summary>
        public bool ShowBanner
        {
            get
            {
                return _showBanner;
            }
            set
            {
                // Returning early when the value is unchanged avoids a needless notification and
                // settings write.
                if (value.Equals(_showBanner)) return;
                _showBanner = value;
                RaisePropertyChanged(() => ShowBanner);

                if (_userSettings == null) return;

                // The setting is registered on first use so Write has an entry to update.
                if (_userSettings.GetSetting(BannerUserSetting) == null)
                {
                    _userSettings.RegisterSetting(new SettingValue(BannerUserSetting, 0));
                }

                _userSettings.Write(BannerUserSetting, _showBanner ? 0 : 1);
            }
        }

        /// <summary>
        /// Handles the request to dismiss the banner.
        /// </summary>
        private void OnDismissBanner()
        {
            ShowBanner = false;
        }

        /// <summary>
        /// Handles the launch tour.
        /// </summary>
        private void OnLaunchTour()
        {
            // Retrieve the OEM info URI to tour page - if exists, then launch this page
            var oemDriveTourUri = (Uri)OEMInfo.Get(OEMKeys.WebGettingStartedUrl, null);

            if (oemDriveTourUri != null)
            {
                WebUriLauncher.Launch(oemDriveTourUri.AbsoluteUri);
            }
        }

        /// <summary>
        /// Gets the view id.
        /// </summary>
        public string ViewId
        {
            get
            {
                return "Virgo.UI.Views.ProjectWorkspace.Landing";
            }
        }

        /// <summary>
        /// Gets or sets the view info.
        /// </summary>
        public IViewInfo ViewInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether or not a project is loaded.
        /// </summary>
        public bool IsProjectLoaded
        {
            get { return _isProjectLoaded; }
            private set
            {
                if (_isProjectLoaded != value)
                {
                    _isProjectLoaded = value;
                    RaisePropertyChanged(() => IsProjectLoaded);
                }
            }
        }

        /// <summary>
        /// Initialises a new instance of the
        /// <see cref="MainViewModel"/> class.
        /// </summary>
        public MainViewModel()
        {
            // create the sub view models
            ActionSection = new ActionSectionViewModel();
            DriveActionSection = new DriveActionSectionViewModel();
            RecentSection = new RecentSectionViewModel();
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public void Initialise()
        {
            // The flag is set first, so it reads true even if a later step throws.
            IsInitialised = true;

            // Listen for the current project changing
            _projectManager.CurrentProjectChanged += OnProjectManager_CurrentProjectChanged;

            // Update the title
            Title = Strings.Main.MainWelcome;

            // Initialise the the action section.
            ActionSection.Initialise(_commandManager);

            // Initialise the drive action section.
            DriveActionSection.Initialise(_commandManager);

            // Initialise the recent section.
            RecentSection.Initialise(_recentFileManager);

            // Get whether or not this is a special build.
            IsSpecialBuild = false;

            // Run on every Initialise; the static flag keeps the shared setup to the first call,
            // while each instance still requests its own links.
            InitWebLinks();
        }

        /// <summary>
        /// Gets whether the item is open for the supplied parameters.
        /// </summary>
        /// <param name="associatedObject">The associated object.</param>
        /// <param name="arguments">The arguments supplied.</param>
        /// <returns>True if the item is open for the supplied object and
        /// arguments, otherwise false.</returns>
        public virtual bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            // Arguments are compared by reference, and only when the view info exposes them
            // through IViewInfo2.
            var viewInfo2 = ViewInfo as IViewInfo2;

            return viewInfo2 != null
                       ? AssociatedObject == associatedObject && viewInfo2.Arguments == arguments
                       : AssociatedObject == associatedObject;
        }

        /// <summary>
        /// Handles the current project changed event.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void OnProjectManager_CurrentProjectChanged(object sender, ProjectChangedEventArgs e)
        {
            IsProjectLoaded = _projectManager.IsProjectLoaded;
        }

        /// <summary>
        /// Handles when all imports are satisfied.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // The banner is shown only if it has not been dismissed and a tour address exists,
            // because the banner's link has nowhere to go otherwise. The backing field is set
            // directly so nothing is written back to settings.
            if (_userSettings != null)
            {
                // Hook into the show banner setting.
                _showBanner = _userSettings.ReadInt(BannerUserSetting, 0) == 0
                    && (Uri)OEMInfo.Get(OEMKeys.WebGettingStartedUrl, null) != null;
            }
        }

        private void InitWebLinks()
        {
            if (!_hasInitWebHelper)
            {
                _hasInitWebHelper = true;
                // The parameters sent with web requests are built once, from the culture and
                // version at the time of the first landing view.
                WebUriLauncher.SysInfoString = string.Format("ver={0}&osver={1}&d={2}&ci={3}&l={4}",
                                                      SystemInfo.ApplicationVersion,
                                                      Environment.OSVersion.Version,
                                                      OEMInfo.Get(OEMKeys.InternalApplicationName, string.Empty),
                                                      System.Globalization.CultureInfo.CurrentCulture,
                                                      System.Globalization.CultureInfo.CurrentUICulture);

                WebLinksManager.Initialise(OEMInfo.Get("OEMWebLinksUrl", string.Empty), SystemInfo.UserAppDataFilesPath, System.IO.Path.Combine(SystemInfo.DataFilesPath, "weblinks"));

            }

            // The handler is attached only once per instance, so calling Initialise again does not
            // deliver each update twice.
            if (_wlm == null)
            {
                _wlm = new WebLinksManager();
                _wlm.LinksUpdated += OnWebLinksUpdated;
            }

            // The "plp" context tags this request; OnWebLinksUpdated ignores updates for any other
            // context.
            _wlm.RequestLinks("plp", "");
        }

        /// <summary>
        /// Called when the web links have been updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="webLinksUpdatedEventArgs"></param>
        private void OnWebLinksUpdated(object sender, WebLinksUpdatedEventArgs webLinksUpdatedEventArgs)
        {
            // Updates requested by other pages through the shared manager are ignored here.
            if (webLinksUpdatedEventArgs.Context != "plp")
            {
                return;
            }

            // CurrentDispatcher belongs to whichever thread raises the event, so this only reaches
            // the UI thread when the update is raised there.
            Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                                                               {
                                                                   WebLinks = webLinksUpdatedEventArgs.Links;
                                                                   this.RaisePropertyChanged("WebLinks");
                                                               }));
        }
    }
}
