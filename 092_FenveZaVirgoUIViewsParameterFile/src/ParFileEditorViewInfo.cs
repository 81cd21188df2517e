using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    /// <summary>
    /// The view info of the parameter file editor (ParFileEditorViewModel's export), which the commands that open a
    /// drive's parameter, macro or custom list file ask the project's view manager for; opened for a file, so it is
    /// listed in no tree or ribbon. One editor a file (the editor tells its own file by its "File" argument).
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    public class ParFileEditorViewInfo : VisualStructure, IDeviceViewInfo, IViewInfo2, IProjectActivityView
    {
        private string _disabledText;

        public ParFileEditorViewInfo()
        {
            Text = "Parameter File Editor";
            DataObject = this;
            Arguments = new Dictionary<string, object>();
        }

        public string ViewId => "Virgo.UI.Views.Common.ParameterFileEditor";

        public ViewStartup StartupOption => ViewStartup.OnDemand;

        public bool AllowMultipleOpen => false;

        public string ProviderName => "MEFViewProvider";

        public string DisabledText
        {
            get => _disabledText;
            set { _disabledText = value; RaisePropertyChanged(nameof(DisabledText)); }
        }

        public string Description => Text;

        public string Category => "Root.ParameterViews";

        public int CategoryIndex => 20;

        public ViewDataMode DataMode => ViewDataMode.Both;

        public IEnumerable<DeviceModes> CompatibleModes => null;

        public bool IsViewApplicableForDevice(IDevice device) => device != null;

        public IDevice Device { get; set; }

        public HostViewHeaderSize HostViewHeaderSize => HostViewHeaderSize.Small;

        public ViewTitleFormat TitleFormat => ViewTitleFormat.TitleOnly;

        public string RequiredViewHostId => string.Empty;

        public IDictionary<string, object> Arguments { get; }
    }
}
