/*
 * Describes the elevator machine setup view to the host shell. It is exported under five view
 * contracts and supplies its icon, title, tooltip and menu placement. It also decides from a
 * device's classifier whether the view applies. Because the part is non-shared, each import gets a
 * fresh instance whose constructor fills the inherited visual properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using Strings = FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Strings.SR;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.ViewInfo
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IViewInfo))]
    [Export(typeof(IDeviceViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectRibbonView))]
    [Export(typeof(IProjectTreeView))]
    public class ElevatorMachineViewInfo : VisualStructure, IDeviceViewInfo, IProjectRibbonView, IProjectActivityView, IProjectTreeView
    {
        private string _disabledText;

        public ElevatorMachineViewInfo()
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ElevatorMachineIcon.png");
            Text = Strings.SR.ToolTitle;
            ToolTip = Description;
            // The instance itself is the data object, so anything reading DataObject gets this
            // view info back.
            DataObject = this;
        }

        public string ViewId => "Virgo.UI.Views.GT8.ElevatorMachine";

        public ViewStartup StartupOption => ViewStartup.OnDemand;

        public bool AllowMultipleOpen => false;

        public string ProviderName => "MEFViewProvider";

        public string DisabledText
        {
            get { return _disabledText; }
            set
            {
                _disabledText = value;
                // Raising the change lets bound controls show a new disabled reason without
                // re-reading the object.
                RaisePropertyChanged(nameof(DisabledText));
            }
        }

        public string Description => Strings.SR.ToolDescription;

        public bool IsViewApplicableForDevice(IDevice device)
        {
            // The view applies when the classifier matches either of the two product values; a
            // device matching neither gets no view.
            return Products.IsOneOf( device.Classifier, 8 ) || Products.IsOneOf( device.Classifier, 9 );
        }

        /// <summary>
        /// Each read builds a new list, so a caller changing one result does not affect the next.
        /// </summary>
        public IEnumerable<DeviceModes> CompatibleModes => new List<DeviceModes>() { DeviceModes.Stopped, DeviceModes.Running, DeviceModes.Tripped };

        public ViewDataMode DataMode => ViewDataMode.CachedOffline;

        public string Category => "Root.SetupTools";

        public int CategoryIndex => 500;

        object IViewInfo.ToolTip => base.ToolTip;

        Uri IViewInfo.ImageUri => base.ImageUri;
    }
}
