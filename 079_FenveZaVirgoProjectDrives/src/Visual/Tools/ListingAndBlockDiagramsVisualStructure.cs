using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Extension;
using FenveZa.Services.UI.Views;
using FenveZa.Slots;
using FenveZa.Virgo.Project.Drives.Services;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using FenveZa.Virgo.ProjectActivity.Tasks;

using NLog;

namespace FenveZa.Virgo.Project.Drives.Visual.Tools
{
    /// <summary>
    /// Visual structure for custom menus.
    /// Every block diagram menu is a child.
    /// </summary>
    public sealed class ListingAndBlockDiagramsVisualStructure : VisualStructure
    {
        /// <summary>
        /// These ids select the view info for each mode; the block-diagram id also prefixes the
        /// name of the filter factory service.
        /// </summary>
        internal const string
            BlockDiagramViewInfoId = "Virgo.UI.Views.Common.BlockDiagrams",
            ParameterListingsViewInfoId = "Virgo.UI.Views.Common.ParameterListings";

        private IDevice _device;

        private IDeviceFilterFactory _filterFactory;

        private readonly bool _noIcons;

        private readonly bool _isForBlockDiagrams;

        private static readonly System.Uri OpenFolderIconUri = PackUriHelper.CreateAssemblyRelativeUri("Images/OpenFolder.png");
        private static readonly System.Uri ClosedFolderIconUri = PackUriHelper.CreateAssemblyRelativeUri("Images/CloseFolder.png");

        private readonly IViewManager _viewManager;

        /// <summary>
        /// Gets the service used to obtain filtered menu lists for inclusion in block diagrams.
        /// </summary>
        private IDeviceFilterFactory FilterFactory
        {
            get
            {
                // The factory is looked up once and cached; TryGetInstance may give null, in which
                // case block diagrams fall back to the device's full menu list.
                return (this._filterFactory ??
                        (this._filterFactory =
                         IoC.TryGetInstance<IDeviceFilterFactory>($"{BlockDiagramViewInfoId}.FilterFactory")));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingAndBlockDiagramsVisualStructure"/> class.
        /// Initializes the Visual Structure and adds all the child Visual Structure.
        /// </summary>
        /// <param name="device">
        /// The device for which the block diagram is required.
        /// </param>
        /// <param name="blockDiagrams">True if shown block diagrams, otherwise false.</param>
        /// <param name="noIcons">True if no icons should be shown.</param>
        public ListingAndBlockDiagramsVisualStructure(IDevice device, bool blockDiagrams, bool noIcons = false)
        {
            this._device = device;
            this._device.PropertyChanged += this.OnDevicePropertyChanged;
            this._noIcons = noIcons;
            this._viewManager = IoC.GetInstance<IViewManager>("Virgo.Activity.Project.ViewManager");
            this._isForBlockDiagrams = blockDiagrams;

            // The data object is false rather than the device.
            this.DataObject = false;

            // Slot-level subscriptions pick up devices being plugged in or removed; Dispose
            // releases the same set.
            foreach (var slot in this._device.Slots)
            {
                slot.PropertyChanged += this.OnDevicePropertyChanged;
            }

            this.SubscribeToSlotDeviceEvents();

            this.BuildStructure();
        }

        /// <summary>
        /// Builds the Visual Structure hierarchy
        /// </summary>
        private void BuildStructure()
        {
            // The structure is rebuilt from scratch on every relevant change, so existing children
            // are cleared first.
            this.Clear();

            this.Text = this._isForBlockDiagrams
                            ? SR.DiagramsNodeName
                            : SR.ParametersNodeName;

            if (this._isForBlockDiagrams)
            {
                this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/BlockDiagramsIcon.png");
            }
            else
            {
                this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("Images/ParameterListingsIcon.png");
            }

            this.ExpandedImageUri = this._noIcons ? null : OpenFolderIconUri;

            // Assert: the Menus include the CTDevice/Parameters Menu
            this.BuildMenusForDevice(this._device, this);

            foreach (ISlot slot in this._device.Slots)
            {
                // Omit anything that cannot be readily managed through the Menus, or doesn't itself really have any
                // useful parameterisation or diagnostics - Slot Expander.
                if (slot.Device != null && slot.Device.Classifier.Family.Value != (int)SlotId.Expander)
                {
                    // Hierarchical devices - Build a second-level.
                    var slotVis = new VisualStructure
                    {
                        Text = slot.Device.Classifier.DeviceName,
                        ImageUri = this._noIcons ? null : ClosedFolderIconUri,
                        ExpandedImageUri = this._noIcons ? null : OpenFolderIconUri
                    };

                    // Recursive
                    this.BuildMenusForDevice(slot.Device, slotVis);

                    // Have we actually added anything?  There has to be the "All" and at least one menu to list.
                    if (slotVis.Count > 0)
                    {
                        this.Add(slotVis);
                    }
                }
            }
        }

        /// <summary>
        /// Builds list of Macro and Menu items for a given device.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <param name="vs">The visual structure to which each block diagram or menu path will be a child.</param>
        private void BuildMenusForDevice(IDevice device, VisualStructure vs)
        {
            IEnumerable<IMenu> menus;

            if (this._isForBlockDiagrams && (this.FilterFactory != null))
            {
                menus = this.FilterFactory.CreateMenuFilters(device);
            }
            else
            {
                menus = device.Menus;
            }

            IViewInfo viewInfo = this._viewManager.GetViewInfo(this._isForBlockDiagrams ? BlockDiagramViewInfoId : ParameterListingsViewInfoId);
            // Without a registered view there is nothing to open, so no entries are added.
            if(viewInfo == null)
            {
                return;
            }

            foreach (var customMenu in menus)
            {
                // Only menus that are non-empty and visible to the user become entries.
                if (!customMenu.IsEmptyMenu() && customMenu.IsUserVisible())
                {
                    var viewInfoContextualData = new Dictionary<string, object>()
                    {
                        { "MenuNumber", customMenu.Number },
                        { "SlotNumber", device.SlotNumber }
                    };

                    var menuVs = new VisualStructure
                    {
                        Text = (viewInfo as IViewInfoContextualData)?.GetText(device, null, viewInfoContextualData) ?? viewInfo.Text,
                        ToolTip = viewInfo.ToolTip,
                        ImageUri = this._noIcons ? null : viewInfo.ImageUri,
                        DataObject = new ViewInfoContext(viewInfo, device, viewInfoContextualData)
                    };

                    vs.Add(menuVs);
                }
            }

            // The "All parameters" entry goes first, and only in listing mode when the folder has
            // at least one menu. If the folder already held children before this call, they count
            // toward that test too.
            if (!this._isForBlockDiagrams && vs.Children.Count > 0)
            {
                VisualStructure vsAll = new VisualStructure
                {
                    Text = SR.AllParameters,
                    ToolTip = viewInfo.ToolTip,
                    ImageUri = this._noIcons ? null : viewInfo.ImageUri,
                    DataObject = new ViewInfoContext(viewInfo, device, new Dictionary<string, object> { { "AllDriveParameters", true } })
                };
                vs.InsertChildAt(vsAll, 0);
            }
        }

        /// <summary>
        /// Called when the device has been changed.
        /// </summary>
        /// <param name="sender">The drive.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // (Property names the device raises; the interfaces here do not declare the hardware and custom-menu
            // properties.) A hardware change, slot change, mode change or custom-menu change triggers a full
            // rebuild, so one event can rebuild the structure more than once.
            if (e.PropertyName == "PowerStage" ||
                e.PropertyName == "ControlBoard" ||
                e.PropertyName == "InternalIO" ||
                e.PropertyName == "PositionFbckInterface")
            {
                this.BuildStructure();
            }

            if (e.PropertyName == nameof(ISlot.Device) || e.PropertyName == nameof(IDrive.Mode))
            {
                this.BuildStructure();
            }

            // Slots have been changed
            if (e.PropertyName == nameof(ISlot.Device))
            {
                // Handlers are unsubscribed and then resubscribed so the new slot devices are
                // watched. The device that was just removed cannot be reached any more through
                // Slots.
                this.UnsubscribeFromSlotDeviceEvents();
                this.SubscribeToSlotDeviceEvents();
            }

            if (e.PropertyName == "CustomMenus")
            {
                this.BuildStructure();
            }
        }

        /// <summary>
        /// Subscribes to slot device events.
        /// </summary>
        private void SubscribeToSlotDeviceEvents()
        {
            foreach (ISlot slot in this._device.Slots.Where(slot => slot.Device != null))
            {
                slot.Device.PropertyChanged += this.OnDevicePropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from slot device events.
        /// </summary>
        private void UnsubscribeFromSlotDeviceEvents()
        {
            foreach (ISlot slot in this._device.Slots.Where(slot => slot.Device != null))
            {
                slot.Device.PropertyChanged -= this.OnDevicePropertyChanged;
            }
        }

        #region Dispose

        /// <summary>
        /// Release all resources used by the VS
        /// </summary>
        public override void Dispose()
        {
            if (this._device != null)
            {
                this._device.PropertyChanged -= this.OnDevicePropertyChanged;
                foreach (var slot in this._device.Slots)
                {
                    slot.PropertyChanged -= this.OnDevicePropertyChanged;
                }

                this.UnsubscribeFromSlotDeviceEvents();

                // The filter factory is only disposed if it was ever fetched, because it is
                // created lazily.
                if (this._filterFactory != null)
                {
                    this._filterFactory.Dispose();
                }

                this._device = null;
            }

            base.Dispose();
        }
        #endregion
    }
}
