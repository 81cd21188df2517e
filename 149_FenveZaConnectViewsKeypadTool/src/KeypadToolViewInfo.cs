using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.KeypadTool.Strings;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Connect.Views.KeypadTool
{
    /// <summary>
    /// Opens the keypad tool for a drive, under the name the maintenance tool (069), the homepage groupings (086) and the
    /// homepages (095) ask for; available wherever they pass a drive (069 checks it with a plain context), but not in the
    /// project tree, which lists the tool among the drive's tools and runs a drive's first command on a double-click.
    /// </summary>
    [ExportCommand(new[] { "Project" })]
    internal sealed class OpenKeypadToolCommand : Command
    {
        public OpenKeypadToolCommand()
            : base(SR.KeypadCommandName, "KeypadLanguageProgrammerCommand", typeof(OpenKeypadToolCommand))
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/keypad_local.png");
            ToolTip = SR.KeypadCommandTooltip;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext?.Parameter is IDevice;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            if (commandContext?.Parameter is IDevice device)
            {
                device.GetViewLaunchCommand()?.Execute(new KeypadToolViewInfo());
            }
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext?.Parameter is IDevice device && commandContext.Context != ProjectIds.ProjectTreeCommandContext
                && new KeypadToolViewInfo().IsViewApplicableForDevice(device);
        }
    }

    /// <summary>
    /// The keypad tool's view info: the view "Connect.Views.KeypadTool" (KeypadToolViewModel's export) for a drive,
    /// among the setup tools (category index chosen).
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectTreeView))]
    [Export(typeof(IProjectRibbonView))]
    public class KeypadToolViewInfo : VisualStructure, IDeviceViewInfo, IProjectTreeView, IProjectActivityView, IProjectRibbonView
    {
        private string _disabledText;

        public KeypadToolViewInfo()
        {
            Text = SR.KeypadToolTitle;
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/keypad_local.png");
            ToolTip = SR.KeypadToolDescription;
            DataObject = this;
            Arguments = new Dictionary<string, object>();
        }

        public override void Dispose()
        {
            Arguments.Clear();
            Device = null;
            base.Dispose();
        }

        public ViewDataMode DataMode => ViewDataMode.Both;

        public string DeviceFamily => "All";

        /// <summary>Keypads are fitted to drives.</summary>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            return device.Classifier.DeviceType == DeviceType.Drive;
        }

        public IEnumerable<DeviceModes> CompatibleModes => new List<DeviceModes> { DeviceModes.All };

        public bool AllowMultipleOpen => false;

        public string Description => SR.KeypadToolDescription;

        public string ProviderName => "MEFViewProvider";

        public ViewStartup StartupOption => ViewStartup.Automatic;

        public string ViewId => "Connect.Views.KeypadTool";

        public string DisabledText
        {
            get { return _disabledText; }
            set { _disabledText = value; RaisePropertyChanged(nameof(DisabledText)); }
        }

        public int CategoryIndex => 2100;

        public string Category => "Root.SetupTools";

        public IDictionary<string, object> Arguments { get; private set; }

        public HostViewHeaderSize HostViewHeaderSize => HostViewHeaderSize.System;

        public string RequiredViewHostId => string.Empty;

        public ViewTitleFormat TitleFormat => ViewTitleFormat.None;

        public IDevice Device { get; set; }
    }
}
