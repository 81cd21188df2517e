using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Controls.Devices.Properties;
using FenveZa.Setup.ViewModels;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.ViewInfo
{
    /// <summary>
    /// The destination conflicts screen as a project view, under the id the GT8 homepages (elevator and quick setup)
    /// list it by: for every drive, in every mode, live or offline, as the drive setup's destination conflicts tool.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DestinationConflictsViewInfo : PropertyChangedBase, IDeviceViewInfo, IProjectActivityView
    {
        public const string Id = "Virgo.UI.Views.GT8.DestinationConflicts";

        private string _disabledText;

        public string ViewId => Id;

        public ViewStartup StartupOption => ViewStartup.Never;

        public bool AllowMultipleOpen => false;

        public string ProviderName => "MEFViewProvider";

        public string Text => SR.DestinationConflictsViewTitle;

        public object ToolTip => SR.DestinationConflictsViewToolTip;

        public string DisabledText
        {
            get => _disabledText;
            set => SetField(ref _disabledText, value);
        }

        public string Description => SR.DestinationConflictsViewDescription;

        public Uri ImageUri => null;

        public string Category => "Root.Diagnostics";

        public int CategoryIndex => 1000;

        public ViewDataMode DataMode => ViewDataMode.Both;

        public IEnumerable<DeviceModes> CompatibleModes => new List<DeviceModes> { DeviceModes.All };

        public bool IsViewApplicableForDevice(IDevice device) => device.Classifier.DeviceType == DeviceType.Drive;
    }
}
