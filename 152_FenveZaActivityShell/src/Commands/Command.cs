/*
 * Base class for routed commands that carry display text, a tooltip, an image and a check state,
 * raise property-change notifications, and decide for each activity whether they apply. Activity
 * support is read once at construction from an ExportCommandAttribute on the concrete type;
 * without one, the command applies to all activities. Callers build a CommandContext through
 * CreateIsAvailableContext or CreateExecutionContext and pass it to IsAvailable, CanExecute or
 * Execute. Those methods forward to protected virtual hooks that subclasses override. Execute
 * blocks re-entry with IsExecuting, and that flag stays set after OnExecute returns while
 * IsPerformingAsyncAction is true.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using FenveZa.Common.Weak;
using NLog;

namespace FenveZa.ActivityShell.Commands
{
    public abstract class Command : RoutedCommand, INotifyPropertyChanged
    {
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();
        private string _text;
        private string _tooltip;
        private string _description;
        private object _target;
        private bool _isExecuting;
        private Uri _imageUri;
        private ActivitySupport _activitySupport;
        private string[] _activityNames;

        protected Command(string text, string name, Type ownerType)
            : base(name, ownerType)
        {
            _text = text;
            InitialiseSupportedActivities();
        }

        protected Command(string text, string name, Type ownerType, string tooltip)
            : base(name, ownerType)
        {
            _text = text;
            _tooltip = tooltip;
            InitialiseSupportedActivities();
        }

        protected Command(string text, string name, Type ownerType, string tooltip, string description)
            : base(name, ownerType)
        {
            _text = text;
            _tooltip = tooltip;
            _description = description;
            InitialiseSupportedActivities();
        }

        private void InitialiseSupportedActivities()
        {
            // Only an attribute declared directly on the concrete type counts, because the inherit
            // flag is false. A subclass of an exported command that has no attribute of its own
            // therefore falls back to All.
            var export = GetType().GetCustomAttributes(typeof(ExportCommandAttribute), false).FirstOrDefault() as ExportCommandAttribute;

            if (export != null)
            {
                _activitySupport = export.ActivitySupport;
                _activityNames = export.ActivityNames;
            }
            else
            {
                _activitySupport = ActivitySupport.All;
                _activityNames = null;
            }
        }

        public virtual bool IsPerformingAsyncAction { get; protected set; }

        public virtual string Text
        {
            get { return _text; }
            set { if (_text != value) { _text = value; RaisePropertyChanged("Text"); } }
        }

        public virtual string ToolTip
        {
            get { return _tooltip; }
            set { if (_tooltip != value) { _tooltip = value; RaisePropertyChanged("ToolTip"); } }
        }

        public virtual string Description
        {
            // Falls back to the tooltip when no description has been set, so a command built with
            // only a tooltip reports it as both. The setter compares against the stored
            // description, not against this fallback.
            get { return _description ?? _tooltip; }
            set { if (_description != value) { _description = value; RaisePropertyChanged("Description"); } }
        }

        public object Target
        {
            get { return _target; }
            set { if (_target != value) { _target = value; RaisePropertyChanged("Target"); } }
        }

        public bool IsExecuting
        {
            get { return _isExecuting; }
            set
            {
                if (value != _isExecuting)
                {
                    _isExecuting = value;
                    RaisePropertyChanged("IsExecuting");
                }
            }
        }

        public virtual bool HasImage => true;

        public virtual Uri ImageUri
        {
            get { return _imageUri; }
            set { if (_imageUri != value) { _imageUri = value; RaisePropertyChanged("ImageUri"); } }
        }

        public CommandRole Role
        {
            // The checks run in this order, so a ContainerCommand that also implements
            // IChildCommand reports Container, not SubCommand.
            get
            {
                if (this is ContainerCommand)
                {
                    return CommandRole.Container;
                }
                if (this is IChildCommand)
                {
                    return CommandRole.SubCommand;
                }
                if (this is SeparatorCommand)
                {
                    return CommandRole.Separator;
                }
                return CommandRole.Default;
            }
        }

        public virtual int SortIndex { get; } = 0;

        public virtual bool IsCheckable { get; set; }

        public virtual bool IsChecked { get; set; }

        /// <summary>
        /// Names are compared case-insensitively. For example, with NamedOnly and the names
        /// {"Edit"}, "edit" gives true and "View" gives false; ExceptNamed inverts both results.
        /// Any ActivitySupport value outside the three listed gives false.
        /// </summary>
        public bool IsSupported(string activityName)
        {
            switch (_activitySupport)
            {
                case ActivitySupport.All:
                    return true;
                case ActivitySupport.NamedOnly:
                    // Return true if activity name in NamedActivity list
                    return _activityNames.Contains(activityName, StringComparer.InvariantCultureIgnoreCase);
                case ActivitySupport.ExceptNamed:
                    // Return true if activity name not in NamedActivity list
                    return !_activityNames.Contains(activityName, StringComparer.InvariantCultureIgnoreCase);
                default:
                    return false;
            }
        }

        public bool IsAvailable(CommandContext commandContext)
        {
            return OnIsAvailable(commandContext);
        }

        public bool CanExecute(CommandContext commandContext)
        {
            return OnCanExecute(commandContext);
        }

        public void Execute(CommandContext commandContext)
        {
            // A second call made while IsExecuting is true is logged and dropped, not queued.
            if (IsExecuting)
            {
                Logger.Debug("Commmand " + Name + " is already executing - additional execute ignored.");
                return;
            }

            IsExecuting = true;
            try
            {
                OnExecute(commandContext);
            }
            finally
            {
                // A subclass that sets IsPerformingAsyncAction leaves IsExecuting true here and
                // must clear it itself when its work finishes. Otherwise every later Execute call
                // is ignored.
                if (!IsPerformingAsyncAction)
                {
                    IsExecuting = false;
                }
            }
        }

        public CommandContext CreateIsAvailableContext(string context, object sender, object parameter)
        {
            return OnCreateIsAvailableContext(context, sender, parameter);
        }

        public CommandContext CreateExecutionContext(object sender, object parameter)
        {
            return OnCreateExecutionContext(sender, parameter);
        }

        /// <summary>
        /// The execution path builds a context without a context string. The availability path
        /// passes the string through, which is how ContainerCommand hands its own Name to its
        /// children.
        /// </summary>
        protected virtual CommandContext OnCreateExecutionContext(object sender, object parameter)
        {
            return OnCreateContext(sender, parameter);
        }

        protected virtual CommandContext OnCreateIsAvailableContext(string context, object sender, object parameter)
        {
            return OnCreateContext(context, sender, parameter);
        }

        protected virtual CommandContext OnCreateContext(object sender, object parameter)
        {
            return new CommandContext(sender, parameter);
        }

        protected virtual CommandContext OnCreateContext(string context, object sender, object parameter)
        {
            return new CommandContext(context, sender, parameter);
        }

        protected abstract void OnExecute(CommandContext commandContext);

        /// <summary>
        /// By default a command is neither available nor executable, so a subclass must override
        /// these hooks to appear or to run.
        /// </summary>
        protected virtual bool OnIsAvailable(CommandContext commandContext)
        {
            return false;
        }

        protected virtual bool OnCanExecute(CommandContext commandContext)
        {
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged
        { add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); } remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); } }
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given. The
        /// setters in this class pass the name explicitly.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "") { WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName)); }
    }
}
