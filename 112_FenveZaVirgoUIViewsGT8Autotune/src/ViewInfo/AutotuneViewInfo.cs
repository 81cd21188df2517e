/*
 * Describes the autotune tool to the view host through MEF. It is exported under five view
 * interfaces, and because the creation policy is NonShared, each import gets a new instance. The
 * host reads fixed answers from it: the view id, a tab start-up, a single open view, live-only
 * data and the setup-tools category. The host also asks IsViewApplicableForDevice whether a given
 * device can show it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ViewInfo
{
    /// <summary>
    /// The view info of the GT8 Autotune tool, the view id the project homepages (095) and the AOI setup guide (145) open.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AutotuneViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectActivityView, IProjectTreeView
    {
        private string _disabledText;

        public AutotuneViewInfo()
        {
            Text = SR.ToolTitle;
            ToolTip = SR.ToolDescription;
            // The title and tool tip come from the resource strings, and the data object is the
            // view info itself.
            DataObject = this;
        }

        public string ViewId
        {
            get { return @"Virgo.UI.Views.GT8.Autotune"; }
        }

        public ViewStartup StartupOption
        {
            get { return ViewStartup.Tab; }
        }

        public bool AllowMultipleOpen
        {
            get { return false; }
        }

        public string ProviderName
        {
            get { return "MEFViewProvider"; }
        }

        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                _disabledText = value;
                // The notification is raised on every set, even when the text does not change.
                RaisePropertyChanged("DisabledText");
            }
        }

        public string Description
        {
            get { return SR.ToolDescription; }
        }

        public bool IsViewApplicableForDevice(IDevice device)
        {
            // Only devices whose classifier is one of Products.GT8 are offered this view.
            return device.Classifier.IsOneOf(Products.GT8);
        }

        public IEnumerable<DeviceModes> CompatibleModes
        {
            // The test runs the motor, so the drive must be online.
            get { return new List<DeviceModes> { DeviceModes.Online }; }
        }

        public ViewDataMode DataMode
        {
            // The view reads only live values from the device, never project data.
            get { return ViewDataMode.LiveOnly; }
        }

        public string Category
        {
            get { return @"Root.SetupTools"; }
        }

        public int CategoryIndex
        {
            get { return 9999; }
        }
    }
}
