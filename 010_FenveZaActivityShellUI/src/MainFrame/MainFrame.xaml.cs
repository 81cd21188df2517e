using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.ActivityShell.UI.Strings;
using FenveZa.Core;
using FenveZa.Core.OEM;
using FenveZa.Core.UI;

namespace FenveZa.ActivityShell.UI
{
    /// <summary>
    /// The main window: a button per activity on the left, the current activity's navigation and
    /// application content beside them, and the application (File) menu and the current activity's
    /// ribbon tabs on top. It is the host's activity switcher, and holds the command manager's
    /// bindings, so that the shell's routed commands can run from the menus, buttons and input
    /// gestures under it.
    /// </summary>
    [Export(typeof(IMainFrame))]
    [Export(typeof(IActivitySwitcher))]
    [Export(typeof(IActivitySwitchCommandFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MainFrame : Window, IMainFrame, IActivitySwitcher, IActivitySwitchCommandFactory
    {
        [Import]
        private IActivityManager _activityManager;

        [Import]
        private IApplication _application;

        [Import(AllowDefault = true)]
        private Lazy<ISplashScreen> _splashScreen;

        [Import]
        private IRibbonManager _ribbonManager;

        [Import]
        private Lazy<ICommandManager> _commandManager;

        private IActivity _currentActivity;
        private EventHandler _loaded;

        public MainFrame()
        {
            InitializeComponent();
            base.Loaded += (s, e) => _loaded?.Invoke(this, EventArgs.Empty);
        }

        event EventHandler IMainFrame.Loaded
        {
            add { _loaded += value; }
            remove { _loaded -= value; }
        }

        public event EventHandler<ActivitySwitchingEventArgs> ActivitySwitching;

        public event EventHandler<ActivitySwitchedEventArgs> ActivitySwitched;

        public string CurrentActivityId => _currentActivity?.ActivityId;

        /// <summary>
        /// Lists the activities, switches to the default one and shows the window until it is
        /// closed (the host ends the application when the start returns); the splash screen goes
        /// and the application's ready tasks run when the window has loaded.
        /// </summary>
        public void Initialise()
        {
            _ribbonManager.Initialise(_ribbon);
            CommandBindings.AddRange(_commandManager.Value.Bindings);
            _commandManager.Value.BindingAdded += (s, e) => CommandBindings.Add(e.Binding);
            _commandManager.Value.BindingRemoved += (s, e) => CommandBindings.Remove(e.Binding);
            foreach (var activity in _activityManager.Activities)
            {
                var button = new Button { Content = activity.Title, Tag = activity.ActivityId };
                button.Click += (s, e) => SwitchActivity((string)((Button)s).Tag);
                _activityButtons.Children.Add(button);
            }

            System.Windows.Application.Current.MainWindow = this;
            if (_activityManager.DefaultActivity != null)
            {
                SwitchActivity(_activityManager.DefaultActivity.ActivityId);
            }
            UpdateMainTitle();
            base.Loaded += (s, e) => _splashScreen?.Value.Hide();
            base.Loaded += (s, e) => _application?.ExecuteApplicationReadyTasks();
            ShowDialog();
        }

        public void UpdateMainTitle()
        {
            Title = string.IsNullOrEmpty(_currentActivity?.ApplicationTitle)
                ? OEMInfo.ApplicationName
                : _currentActivity.ApplicationTitle;
        }

        /// <summary>
        /// False when no activity has the id or a handler of ActivitySwitching cancels.
        /// </summary>
        public bool SwitchActivity(string ActivityId)
        {
            var activity = _activityManager.Activities.FirstOrDefault(a => a.ActivityId == ActivityId);
            if (activity == null)
            {
                return false;
            }
            if (activity == _currentActivity)
            {
                return true;
            }

            var switching = new ActivitySwitchingEventArgs(CurrentActivityId, ActivityId);
            ActivitySwitching?.Invoke(this, switching);
            if (switching.Cancel)
            {
                return false;
            }

            if (_currentActivity != null)
            {
                _currentActivity.TitleChanged -= OnActivityTitleChanged;
                _ribbonManager.RemoveObjectTabs(_currentActivity);
                (_currentActivity as IActivityActivationEvents)?.OnDeactivation();
            }

            _currentActivity = activity;
            _navigationContent.Content = activity.NavigationContent;
            _applicationContent.Content = activity.ApplicationContent;
            ShowRibbonTabs(activity);
            ShowApplicationMenu();
            activity.TitleChanged += OnActivityTitleChanged;
            (activity as IActivityActivationEvents)?.OnActivation();
            UpdateMainTitle();

            ActivitySwitched?.Invoke(this, new ActivitySwitchedEventArgs(ActivityId));
            return true;
        }

        public Command CreateActivitySwitchCommand(IActivity targetActivity)
        {
            return new ActivitySwitchCommand(this, targetActivity);
        }

        /// <summary>
        /// Closing the window asks the application to shut down; the window stays open when a
        /// shutdown task refuses.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel && _application != null)
            {
                e.Cancel = !_application.Shutdown();
            }
        }

        /// <summary>
        /// The activity's tabs (its tab collection, or its single tab) go on the ribbon through the
        /// ribbon manager, the first of them selected; the previous activity's tabs were removed.
        /// </summary>
        private void ShowRibbonTabs(IActivity activity)
        {
            _ribbonManager.AddObjectTabs(activity, true);
        }

        /// <summary>
        /// The application menu's New entry with its commands, then its file menu commands, each
        /// under its menu text; filled again on each activity switch.
        /// </summary>
        private void ShowApplicationMenu()
        {
            _applicationMenu.Items.Clear();
            if (_ribbonManager.ApplicationMenu is ApplicationMenu menu)
            {
                _applicationMenu.Header = SR.ApplicationMenu_File;
                var newItem = new MenuItem { Header = SR.ApplicationMenu_New };
                menu.NewCommands.ToList().ForEach(c => newItem.Items.Add(CreateMenuItem(c)));
                _applicationMenu.Items.Add(newItem);
                menu.Commands.ToList().ForEach(c => _applicationMenu.Items.Add(CreateMenuItem(c)));
            }
        }

        private static MenuItem CreateMenuItem(Command command)
        {
            return new MenuItem { Header = ApplicationMenu.TextOf(command), Command = command };
        }

        private void OnActivityTitleChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(UpdateMainTitle));
        }

        /// <summary>
        /// The command an activity's button runs: switches the shell to the activity.
        /// </summary>
        private class ActivitySwitchCommand : Command
        {
            private readonly IActivitySwitcher _switcher;
            private readonly IActivity _activity;

            public ActivitySwitchCommand(IActivitySwitcher switcher, IActivity activity)
                : base(activity.Title, activity.ActivityId, typeof(MainFrame))
            {
                _switcher = switcher;
                _activity = activity;
                ImageUri = activity.ImageUri;
            }

            protected override void OnExecute(CommandContext commandContext)
            {
                _switcher.SwitchActivity(_activity.ActivityId);
            }
        }
    }
}
