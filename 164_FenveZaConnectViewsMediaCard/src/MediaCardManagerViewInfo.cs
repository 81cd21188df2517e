/*
 * Opens the media card manager view for a device, and describes that view so the view system can
 * find it through MEF. The command is offered only in a "ribbon" DeviceCommandContext whose
 * parameter is an IDevice. Running it asks the device for its view launch command and passes that
 * command a new MediaCardManagerViewInfo. The view info returns fixed settings such as offline
 * data mode, single open, automatic startup, category and id. It filters devices by type and
 * product family, and holds a Device reference and an Arguments dictionary that Dispose releases.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Connect.Views.MediaCard
{
    [ExportCommand(new[] { "Project" })]
    internal sealed class OpenMediaCardManagerCommand : Command
    {
        public OpenMediaCardManagerCommand()
            : base(Properties.SR.MediaCardManagerViewTitle, "MediaManagerCommand", typeof(OpenMediaCardManagerCommand))
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SDManagerView.png");
            this.ToolTip = Properties.SR.MediaCardManagerViewTooltip;
        }

        // Enables the command for any IDevice parameter, without the ribbon test that
        // OnIsAvailable applies.
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext != null && commandContext.Parameter is IDevice;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // The pattern match repeats the CanExecute test, so a null context, a parameter that
            // is not a device, or a null launch command makes this do nothing.
            if (commandContext?.Parameter is IDevice device)
            {
                var createViewCommand = device.GetViewLaunchCommand();
                // Each execution builds a fresh view info, which becomes the launch command's
                // parameter.
                createViewCommand?.Execute(new MediaCardManagerViewInfo());
            }
        }

        // Example: a DeviceCommandContext with Context "menu" and a device parameter returns false
        // here, though OnCanExecute would return true.
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            if (commandContext is DeviceCommandContext dc && dc.Context == "ribbon" && dc.Parameter is IDevice)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// The view info that needs to be exported for the view to be discovered.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectTreeView))]
    [Export(typeof(IProjectRibbonView))]
    public class MediaCardManagerViewInfo : VisualStructure, IDeviceViewInfo, IProjectTreeView, IProjectActivityView, IProjectRibbonView
    {
        private IDevice _device;
        private string _disabledText;

        /// <summary>
        /// Returns the stored value cast to T, or default(T) when the key is absent. A stored value
        /// of another type throws InvalidCastException, and a null dictionary throws at
        /// ContainsKey.
        /// </summary>
        internal static T GetArgument<T>(string argumentKey, IDictionary<string, object> arguments)
        {
            if (arguments.ContainsKey(argumentKey))
            {
                return (T)arguments[argumentKey];
            }

            return default(T);
        }

        public MediaCardManagerViewInfo()
        {
            Text = Properties.SR.MediaCardManagerViewTitle;
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/SDManagerView.png");
            ToolTip = Properties.SR.MediaCardManagerViewTooltip;

            DataObject = this;

            // Arguments starts empty and is set only here, because its setter is private; Dispose
            // clears it but leaves the instance in place.
            Arguments = new Dictionary<string, object>();
        }

        public override void Dispose()
        {
            Arguments.Clear();
            _device = null;
            base.Dispose();
        }

        public ViewDataMode DataMode { get { return ViewDataMode.Offline; } }

        public string DeviceFamily
        {
            get { return "All"; }
        }

        /// <summary>
        /// Both device and its Classifier must be non-null, because they are dereferenced at once.
        /// </summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            // Not applicable for motors
            if (device.Classifier.DeviceType == DeviceType.Motor) return false;

            // Not applicable for the excluded product families
            return !Products.IsOneOf(device.Classifier, new[] { 267, 266, 70, 512, 768 });
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            // A new list is built on each read, so a caller that changes it alters nothing shared.
            get { return new List<DeviceModes> { DeviceModes.All }; }
        }

        public bool AllowMultipleOpen { get { return false; } }

        public string Description { get { return Properties.SR.MediaCardManagerViewTooltip; } }

        public string ProviderName { get { return "MEFViewProvider"; } }

        public ViewStartup StartupOption { get { return ViewStartup.Automatic; } }

        public string ViewId { get { return "Connect.Views.SDCardManager"; } }

        public string DisabledText {
            get { return _disabledText; }
            // Change notification is raised on every set, even when the value does not change.
            set { _disabledText = value; RaisePropertyChanged(nameof(DisabledText)); }
        }

        public int CategoryIndex { get { return 2000; } }

        public string Category { get { return "Root.SetupTools"; } }

        public IDictionary<string, object> Arguments { get; private set; }

        public HostViewHeaderSize HostViewHeaderSize { get { return HostViewHeaderSize.System; } }

        public string RequiredViewHostId { get { return string.Empty; } }

        public ViewTitleFormat TitleFormat { get { return ViewTitleFormat.None; } }

        /// <summary>
        /// Device is a plain field-backed property and raises no change notification, unlike
        /// DisabledText.
        /// </summary>
        public IDevice Device { get { return _device; } set { _device = value;} }
    }
}
