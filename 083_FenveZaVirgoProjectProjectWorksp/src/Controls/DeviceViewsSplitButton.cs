using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Project.ProjectWorkspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using NLog;
using FenveZa.Common.Utils;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Controls
{
    /// <summary>
    /// Exported to MEF as non-shared, so each import gets its own button with its own device,
    /// categories and popup menu.
    /// </summary>
    [Export(typeof(IRibbonDeviceViewSplitButton))]
    [Export(typeof(IRibbonItem))]
    [System.ComponentModel.Composition.PartCreationPolicy(CreationPolicy.NonShared)]
    internal class DeviceViewsSplitButton : SplitButton, FenveZa.Virgo.ProjectActivity.UI.Ribbon.IRibbonDeviceViewSplitButton, FenveZa.ActivityShell.UI.Ribbon.IRibbonItem
    {
        #region Member variables

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The device for which to display views splitbutton
        /// </summary>
        private IDevice _device;

        /// <summary>
        /// The categories for which to show views.
        /// </summary>
        private ICollection<string> _categories;

        #endregion Member variables

        #region Properties

        /// <summary>
        /// Access to View Manager to retrieve applicable IDeviceViewInfo.
        /// </summary>
        private IViewManager ViewManager { get; } = IoC.GetInstance<IViewManager>("Virgo.Activity.Project.ViewManager");

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FenveZa.Virgo.Project.ProjectWorkspace.Controls.DeviceViewsSplitButton"/> class
        /// </summary>
        public DeviceViewsSplitButton()
        {
            // PopupContent must be a Menu: PopulateViews casts it to Menu without a check, and
            // HasItems reports false for anything else.
            PopupContent = new Menu();
            ImageSourceLarge = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/SetupToolsCategoryIcon.png"));
            Label = SR.DeviceViewsSplitButton_Title;
            // A weak handler, so the Click subscription does not keep the button alive through the
            // event source.
            WeakEventManager<SplitButton, ExecuteRoutedEventArgs>.AddHandler(this, "Click", OnDeviceViewsSplitButtonClick);

            // Need to explicitly set this to false.  Default for a MenuItem is true
            AutoDisableWhenPopupContentIsDisabled = false;
        }

        /// <summary>
        /// Constructor with IDevice passed in
        /// </summary>
        /// <param name="device">Device to use for device view menu</param>
        /// <remarks>This initializer constructor should only be used if custom rendering is not needed</remarks>
        public DeviceViewsSplitButton(IDevice device)
            : this()
        {
            // This constructor leaves _categories null, so every view category of the device is
            // listed.
            _device = device;
            PopulateViews();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Initialize the Device View splitbutton populating from the required device and splitbutton label.
        /// </summary>
        /// <param name="device">Device for which views should be populated.</param>
        /// <param name="categories">The names of the categories for which to show device views.</param>
        /// <param name="label">Required label for the splitbutton.</param>
        public void Initialise(IDevice device, ICollection<string> categories, string label)
        {
            // PopulateViews dereferences _device, so a null device throws here.
            _device = device;
            _categories = categories;
            Label = label;
            // Items are only added, never cleared, so calling Initialise again on the same button
            // appends a second set of entries to the popup.
            PopulateViews();
        }

        /// <summary>
        /// Populate all Device Views
        /// </summary>
        private void PopulateViews()
        {
            // We need to create a new list based on the Vision category names otherwise the list will be appended to each time the device changes.
            // By requirement the Setup tools ribbon should dynamically generate it's contents based on the contextual flow i.e. only those tools
            // and their headers should be displayed that exists for the context.
            // Therefore this code has been changed to only create the “Setup Tools” header if it doesn't exist
            // or if the _categories is set to null
            var ribbonControlsByCategory = new Dictionary<string, List<FenveZa.ActivityShell.UI.Ribbon.IRibbonControl>>();
            // The "Root.SetupTools" key is added first so its group appears ahead of other
            // categories when the buttons are flattened below.
            if (_categories == null || (_categories != null && _categories.Contains("Root.SetupTools")))
            {
                ribbonControlsByCategory.Add("Root.SetupTools", new List<FenveZa.ActivityShell.UI.Ribbon.IRibbonControl>());
            }

            // One launch command serves every menu entry; each button tells views apart by its own
            // view context.
            ICommand command = _device.GetViewLaunchCommand();

            // Ordered by CategoryIndex so categories are created in that order, which fixes the
            // grouping order in the popup.
            var views = ViewManager.GetViewInfos<FenveZa.Virgo.ProjectActivity.UI.IProjectRibbonView>(_device)
                .Where(v => ViewHelpers.IsValidViewForDevice(v as IDeviceViewInfo, _device))
                .OrderBy(v => v.CategoryIndex);

            // Add view options to the candidate's popup
            foreach (FenveZa.Virgo.ProjectActivity.UI.IProjectRibbonView view in views)
            {
                if (_categories == null || _categories.Contains(view.Category))
                {
                    // Widget views are never listed in this menu.
                    if (!(view is IDeviceWidgetViewInfo))
                    {
                        // Views from "ConnectCustomViewProvider" are left out for safety modules
                        // and only logged.
                        if (_device.Classifier.Family.Value == DeviceFamily.SafetyModule && view.ProviderName == "ConnectCustomViewProvider")
                        {
                            Logger.Warn($"Hiding SDK view {view.ViewId} for safety module {_device.Classifier.DeviceName}.");
                        }
                        else
                        {
                            if (!ribbonControlsByCategory.ContainsKey(view.Category))
                            {
                                ribbonControlsByCategory.Add(view.Category, new List<FenveZa.ActivityShell.UI.Ribbon.IRibbonControl>());
                            }

                            var menuButton = ViewHelpers.CreateViewButton(
                                new ViewInfoContext(view, _device));

                            menuButton.Command = command;

                            ribbonControlsByCategory[view.Category].Add(menuButton);
                        }
                    }
                }
            }

            // Flattens the groups in the order their keys were added, e.g. Setup Tools buttons
            // first, then each category in the order its first view appeared.
            var buttons = ribbonControlsByCategory.SelectMany(butDic => butDic.Value);
            foreach (var button in buttons)
            {
                ((Menu)this.PopupContent).Items.Add(button);
            }
        }

        /// <summary>
        /// Property to determine whether valid Device Views exist.
        /// </summary>
        public bool HasItems
        {
            get
            {
                var menu = this.PopupContent as Menu;
                return menu != null && menu.Items.Count > 0;
            }
        }

        /// <summary>
        /// Helper method to open the popup if the main button is pressed.
        /// </summary>
        /// <param name="sender">Button sender object</param>
        /// <param name="e">Button execute event arguments</param>
        private void OnDeviceViewsSplitButtonClick(object sender, ExecuteRoutedEventArgs e)
        {
            // Opens the popup only when the main part of the button is highlighted, so a click
            // there shows the list instead of running a command.
            var dsButton = sender as DeviceViewsSplitButton;
            if (dsButton != null)
            {
                if (dsButton.IsButtonHighlighted)
                {
                    this.IsPopupOpen = true;
                }
            }
        }
        #endregion Methods
    }
}
