/*
 * Builds the sectioned homepage for an option device. Initialise fills Sections with command,
 * status, setup, diagnostics and help groups, adding each only when it has content. It then asks
 * the widget view manager for widgets, and each ViewCreated event places a widget into a section
 * matched by category or group. When the parent drive leaves the offline state, widgets whose data
 * mode no longer fits are removed and missing ones are created. Activation, deactivation and
 * closing are forwarded to every contained view, and closing also detaches the handlers and
 * disposes those views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Strings;

namespace FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels
{
    public abstract class OptionHomepageViewModelBase : ViewModelBase, IDashboardDeviceView, IViewEvents
    {
        /// <summary>
        /// Used as the MinWidth of every split button placed in the setup and diagnostics sections,
        /// so each gets at least this width.
        /// </summary>
        protected const double SplitButtonWidth = 80;
        /// <summary>
        /// Export contract of the project activity's view manager; ViewManagerExportString returns
        /// it only while the project activity is the current one.
        /// </summary>
        private const string ProjectViewManagerString = "Virgo.Activity.Project.ViewManager";
        /// <summary>
        /// These two view IDs appear as split buttons in GetSectionItems and are skipped when Root.
        /// categories are listed, so neither shows up twice.
        /// </summary>
        private const string ListingsViewId = "Virgo.UI.Views.Common.ParameterListings";
        private const string BlockDiagramViewId = "Virgo.UI.Views.Common.BlockDiagrams";
        /// <summary>
        /// These fields are filled by MEF composition and are read during Initialise, so
        /// composition must finish before Initialise is called.
        /// </summary>
        [Import]
        private IActivitySwitcher _actSwitcher;
        [Import]
        private ICommandManager _commandManager;
        /// <summary>
        /// Gives menu filters for a device; when it gives none, GetSectionItems leaves out the
        /// block diagram button.
        /// </summary>
        [Import("Virgo.UI.Views.Common.BlockDiagrams.FilterFactory")]
        private IDeviceFilterFactory _blockDeviceFilterFactory;
        /// <summary>
        /// Lazily resolved caches behind MainProjectViewManager and WidgetViewManager.
        /// </summary>
        private IViewManager _viewManager;
        private IViewManager _widgetViewManager;

        protected OptionHomepageViewModelBase()
        {
        }

        /// <summary>
        /// Bound by the view; Initialise and OnViewCreated add to it, and RemoveFromSections trims
        /// widget items from its sections.
        /// </summary>
        public ObservableCollection<HomepageSectionViewModel> Sections { get; } = new ObservableCollection<HomepageSectionViewModel>();

        internal string ViewManagerExportString
        {
            // Outside the project activity this returns the empty contract name.
            get => _actSwitcher.CurrentActivityId == "Virgo.Activity.Project" ? ProjectViewManagerString : string.Empty; 
        }

        /// <summary>
        /// The first result is cached, so whichever activity is current at first use decides the
        /// manager for the life of this object.
        /// </summary>
        internal IViewManager MainProjectViewManager => _viewManager ?? (_viewManager = IoC.TryGetInstance<IViewManager>(ViewManagerExportString));
        internal IViewManager WidgetViewManager => _widgetViewManager ?? (_widgetViewManager = IoC.TryGetInstance<IViewManager>());
        /// <summary>
        /// Derived classes set this before Initialise; when it is non-null it is initialised with
        /// the device and shown as the status section's additional content.
        /// </summary>
        public OptionStatusViewModelBase OptionStatus { get; protected set; }
        public bool HasOptionStatus => OptionStatus != default;

        

        /// <summary>
        /// Derived classes can replace these titles and contents in their constructors; Initialise
        /// reads them once, so later changes do not rebuild the sections.
        /// </summary>
        public string OperationsSectionTitle { get; protected set; } = Strings.SR.OperationsSectionTitle;
        public string StatusSectionTitle { get; protected set; } = Strings.SR.StatusSectionTitle;
        public string SetupSectionTitle { get; protected set; } = Strings.SR.SetupSectionTitle;
        public string DiagnosticsSectionTitle { get; protected set; } = Strings.SR.DiagnosticsSectionTitle;
        public string HelpSectionTitle { get; protected set; } = Strings.SR.HelpSectionTitle;
        /// <summary>
        /// Semicolon-separated tokens read by GetSectionItems: Listings and BlockDiagrams become
        /// split buttons, Root.* tokens pick homepage views by category, and names ending in
        /// Command pick commands.
        /// </summary>
        public string SetupSectionContent { get; protected set; } = "Listings;BlockDiagrams;Root.ParameterViews";
        public string DiagnosticsSectionContent { get; protected set; } = "Root.Diagnostics;Root.Monitoring";
        public string HelpSectionContent { get; protected set; } = "Root.Help";

        /// <summary>
        /// Preferred positions in Sections, not fixed slots: AddSection inserts at the index only
        /// when it does not exceed the current count, and appends otherwise.
        /// </summary>
        public int StatusSectionIndex { get; protected set; } = 1;
        public int SetupSectionIndex { get; protected set; } = 2;
        public int DiagnosticsSectionIndex { get; protected set; } = 3;
        public int HelpSectionIndex { get; protected set; } = 4;
        /// <summary>
        /// Derived classes merge these names into, or remove them from, the default list in
        /// GetDeviceCommands.
        /// </summary>
        protected virtual string[] AddDeviceControlCommandNames { get; } = { string.Empty };
        protected virtual string[] RemoveDeviceControlCommandNames { get; } =
            { string.Empty };
        /// <summary>
        /// Defaults to 0, so the operations section comes first unless a derived class changes it.
        /// </summary>
        public int OperationsSectionIndex { get; protected set; }
        public IDevice Device { get; private set; }
        /// <summary>
        /// Null unless the device is an IOption; a null drive skips the online-state subscription
        /// and counts as offline in IsSupportedInCurrentOnlineState.
        /// </summary>
        private IDrive Drive => (Device as IOption)?.ParentDrive;
        public IDashboardHost Host { protected get; set; }
        /// <summary>
        /// Meant to run once per instance, because each call subscribes the drive and ViewCreated
        /// handlers again. Sections are added in the order operations, status, setup, diagnostics,
        /// help, each skipped when empty, and widgets are created last.
        /// </summary>
        public void Initialise(IDevice device)
        {
            Device = device;
            if (Drive != null)
            {
                Drive.OnlineStateChanged += OnDriveOnlineStateChanged;
            }
      
            IEnumerable<ICommand> commands = GetDeviceCommands();
            if (commands != null && commands.Any())
            {
                // In the operations section the items are the ICommand objects themselves.
                AddSection(OperationsSectionIndex,
                           new HomepageSectionViewModel("Root.Commands")
                           {
                               Title = OperationsSectionTitle,
                               Items = new ObservableCollection<object>(commands)
                           });
            }

            if (HasOptionStatus)
            {
                OptionStatus.Initialise(device);
                AddSection(StatusSectionIndex,
                           new HomepageSectionViewModel("Root.Status"){Title = StatusSectionTitle, AdditionalContent = OptionStatus});
            }

            IEnumerable<object> setupItems = GetSetupItems();
            if (setupItems != null && setupItems.Any())
            {
                AddSection(SetupSectionIndex,
                           new HomepageSectionViewModel("Root.SetupTools")
                           {
                               Title = SetupSectionTitle,
                               Items = new ObservableCollection<object>(setupItems)
                           });
            }

            IEnumerable<object> diagnosticItems = GetDiagnosticItems();
            if (diagnosticItems != null && diagnosticItems.Any())
            {
                // The ID joins both category names, so OnViewCreated's Contains lookup finds this
                // section for either category when it places a new group section after it.
                AddSection(DiagnosticsSectionIndex,
                           new HomepageSectionViewModel("Root.Monitoring;Root.Diagnostics")
                           {
                               Title = DiagnosticsSectionTitle,
                               Items = new ObservableCollection<object>(diagnosticItems)
                           });
            }

            IEnumerable<object> helpItems = GetSectionItems(HelpSectionContent);
            if (helpItems != null && helpItems.Any())
            {
                AddSection(HelpSectionIndex,
                           new HomepageSectionViewModel("Root.Help")
                           {
                               Title = HelpSectionTitle,
                               Items = new ObservableCollection<object>(helpItems)
                           });
            }

            // The handler is attached before CreateWidgets so that each ViewCreated raised for
            // these widgets reaches OnViewCreated, the only place where widgets are put into
            // sections.
            WidgetViewManager.ViewCreated += OnViewCreated;
            WidgetViewManager.Initialise<IDeviceWidgetViewInfo>();
            CreateWidgets(device);
            // Refreshes bindings for every property at once, including HasOptionStatus and the
            // section titles.
            RaiseAllPropertiesChanged();

            // Example: with no commands and no status, Sections is empty when setup arrives with
            // index 2. Since 2 > 0 it is appended at position 0, and diagnostics (index 3) then
            // lands at position 1.
            void AddSection(int sectionIndex, HomepageSectionViewModel section)
            {
                if (sectionIndex <= Sections.Count)
                {
                    Sections.Insert(sectionIndex, section);
                }
                else
                {
                    Sections.Add(section);
                }
            }
        }

        /// <summary>
        /// Runs when the drive changes state. It first removes widgets whose data mode no longer
        /// fits, then requests views for available widgets whose ViewId is not already shown.
        /// </summary>
        private void OnDriveOnlineStateChanged(object sender, OnlineState state)
        {
            // Ignore Offline transition
            if (state == OnlineState.Offline)
            {
                return;
            }

            // Matches are collected first and removed afterwards, so Sections is not changed while
            // GetAllViews is walking it.
            List<IView> viewsToRemove = new List<IView>();
            foreach (IView view in GetAllViews())
            {
                if (view.ViewInfo is IDeviceWidgetViewInfo widget && !IsSupportedInCurrentOnlineState(widget))
                {
                    viewsToRemove.Add(view);
                }
            }

            if(viewsToRemove.Any())
            {
                RemoveFromSections(viewsToRemove);
            }

            // GetAllViews is lazy, so each FirstOrDefault below rescans Sections as they stand at
            // that moment.
            IEnumerable<IView> existingViews = GetAllViews();
            IEnumerable<IDeviceWidgetViewInfo> widgetsToAdd = GetAvailableWidgets(Device);
            foreach (IDeviceWidgetViewInfo widget in widgetsToAdd)
            {
                if (existingViews.FirstOrDefault(c => c.ViewInfo.ViewId == widget.ViewId) is null)
                {
                    // The new view is put into a section by OnViewCreated, not here.
                    WidgetViewManager.CreateView(widget, Device, null);
                }
            }
        }

        /// <summary>
        /// Places a new widget view. It first tries the section whose ID equals the widget's
        /// category. If there is none, or the widget names a group, it uses the section with the
        /// group ID, creating a horizontal one when needed.
        /// </summary>
        private void OnViewCreated(object sender, ViewEventArgs e)
        {
            if (!(e?.View?.ViewInfo is IDeviceWidgetViewInfo widget))
            {
                return;
            }

            string group = widget.GroupName;
            string category = widget.Category;
            HomepageSectionViewModel section = Sections.FirstOrDefault(s => s.SectionID == category);
            if (section is null || !string.IsNullOrEmpty(group))
            {
                section = Sections.FirstOrDefault(s => s.SectionID == group);
                if (section is null)
                {
                    section = new HomepageSectionViewModel(group) { Title = group, Orientation = Orientation.Horizontal };
                    // Example: category Root.Diagnostics is contained in the ID
                    // Root.Monitoring;Root.Diagnostics, so the new group section goes right after
                    // that section; with no match it goes to the end.
                    HomepageSectionViewModel originalSection = Sections.FirstOrDefault(s => s.SectionID.Contains(category));
                    if (originalSection is not null)
                    {
                        int indexCategory = Sections.IndexOf(originalSection);
                        Sections.Insert(indexCategory + 1, section); // insert after category index, but before category is correct. It groups the widgets in edit mode and results in consistent ordering of widgets in edit mode.
                    }
                    else
                    {
                        Sections.Add(section);
                    }

                }
            }

            // Scans for the first IView item with a lower CategoryIndex and inserts the wrapper
            // just after it; if none is found, the wrapper is appended.
            int newWidgetIndex = e.View.ViewInfo.CategoryIndex;
            int insertPoint = -1;
            foreach (IView item in section.Items.OfType<IView>())
            {
                if (item.ViewInfo.CategoryIndex < newWidgetIndex)
                {
                    insertPoint = section.Items.IndexOf(item);
                    break;
                }
            }

            if (insertPoint > -1)
            {
                section.Items.Insert(insertPoint + 1, new SectionWidgetViewModel(e.View));
            }
            else
            {
                section.Items.Add(new SectionWidgetViewModel(e.View));
            }

            // Notify more complex items that they are being shown
            if (e.View is IViewEvents events)
            {
                // A throwing view is only logged, so the rest of this handler still completes.
                try
                {
                    events.OnViewActivated();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Close and Dispose are guarded separately, so a failure in OnViewClosed still lets
        /// Dispose run, and neither exception escapes to the caller.
        /// </summary>
        internal static void CloseAndDispose(object item)
        {
            // Try call OnViewClosed
            if (item is IViewEvents viewEvents)
            {
                try
                {
                    viewEvents.OnViewClosed();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            // See if the view has a Dispose method and call it
            if (item is IDisposable disposable)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }



        private void CreateWidgets(IDevice device)
        {
            // Only requests the views; they reach the homepage through ViewCreated.
            foreach (IDeviceWidgetViewInfo widget in GetAvailableWidgets(device))
            {
                WidgetViewManager.CreateView(widget, device, null);
            }

        }

        private IEnumerable<IDeviceWidgetViewInfo> GetAvailableWidgets(IDevice device)
        {
            // Sorted by CategoryIndex ascending, so views are requested lowest index first.
            IOrderedEnumerable<IDeviceWidgetViewInfo> widgets = WidgetViewManager.GetViewInfos<IDeviceWidgetViewInfo>().OrderBy(i => i.CategoryIndex);

            foreach (IDeviceWidgetViewInfo widget in widgets)
            {
                // A widget qualifies when it applies to the device and suits the drive's current
                // online state.
                if (widget.IsViewApplicableForDevice(device) && IsSupportedInCurrentOnlineState(widget))
                {
                    // For devices whose family value is 500, every qualifying widget is logged as
                    // hidden and skipped, so none is yielded.
                    if (device.Classifier.Family.Value == 500)
                    {
                        Logger.Warn("Hiding SDK widget " + widget.ViewId + " for safety module " + device.Classifier.DeviceName + ".");
                        continue;
                    }
                    yield return widget;
                }

                
            }
        }

        private void RemoveFromSections(IEnumerable<IView> viewsToRemove)
        {
            // Matches are grouped per section first and removed in a second pass, so no section is
            // changed while it is still being checked.
            Dictionary<HomepageSectionViewModel, List<IView>> viewsToRemoveBySection = new Dictionary<HomepageSectionViewModel, List<IView>>();

            foreach (HomepageSectionViewModel section in Sections)
            {
                List<IView> removeFromSection = new List<IView>();
                foreach (IView sectionView in viewsToRemove)
                {
                    if (section.Contains(sectionView))
                    {
                        removeFromSection.Add(sectionView);
                    }
                }

                if (removeFromSection.Any())
                {
                    viewsToRemoveBySection.Add(section, removeFromSection);
                }
            }

            foreach (KeyValuePair<HomepageSectionViewModel, List<IView>> pair in viewsToRemoveBySection)
            {
                foreach (IView view in pair.Value)
                {
                    pair.Key.Remove(view);
                }
            }
        }

        /// <summary>
        /// OperationalCache widgets fit any state. Online widgets need an online drive, and Offline
        /// widgets need a drive that is not online. Any other data mode returns false.
        /// </summary>
        private bool IsSupportedInCurrentOnlineState(IDeviceWidgetViewInfo info)
        {
            if (info.DataMode == ViewDataMode.OperationalCache)
            {
                return true;
            }

            // Device should be available as it is included in the options
            bool driveIsOnline = Drive?.IsOnline ?? false;
            if (driveIsOnline && info.DataMode == ViewDataMode.Online)
            {
                return true;
            }

            if (!driveIsOnline && info.DataMode == ViewDataMode.Offline)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts from six default names, adds AddDeviceControlCommandNames not already present,
        /// then drops RemoveDeviceControlCommandNames. Example: removing ResetDeviceCommand leaves
        /// five names. Each DeviceControlCommand kept must match a name ignoring case and report
        /// IsAvailable for this view model and Device.
        /// </summary>
        protected virtual IEnumerable<ICommand> GetDeviceCommands()
        {
            List<ICommand> commands = new List<ICommand>();
            List<string> commandNames = new List<string>
            {
                "DefaultOptionCommand",
                "ResetDeviceCommand",
                "DeployWebpagesCommand",
                "DeployUserProgramCommand",
                "DeployFPGAFirmwareCommand",
                "DeleteUserProgramCommand"
            };
            
            foreach (string commandName in AddDeviceControlCommandNames)
            {
                if (!commandNames.Contains(commandName))
                {
                    commandNames.Add(commandName);
                }
            }

            foreach (string commandName in RemoveDeviceControlCommandNames)
            {
                if (commandNames.Contains(commandName))
                {
                    commandNames.Remove(commandName);
                }
            }

            IEnumerable<Command> deviceCommands = _commandManager.GetAvailableCommands(typeof(DeviceControlCommand))
                                                                 .Where(cmd => commandNames.Contains(cmd.Name,
                                                                                                     StringComparer
                                                                                                         .InvariantCultureIgnoreCase) &&
                                                                               cmd.IsAvailable(new CommandContext(this,
                                                                                                                  Device)));

            commands.AddRange(deviceCommands);

            return commands;
        }

        /// <summary>
        /// Returns the items parsed from SetupSectionContent, then a split button for
        /// Root.SetupTools wrapped in a stack panel. The button is added only when it is a
        /// UIElement and has items.
        /// </summary>
        private IEnumerable<object> GetSetupItems()
        {
            List<object> setupItems = new List<object>(GetSectionItems(SetupSectionContent));

            IRibbonDeviceViewSplitButton button = IoC.TryGetInstance<IRibbonDeviceViewSplitButton>();
            
            // the access to the button is through an IRibbonDeviceViewSplitButton interface
            // when loaded through the SDK's MEF, the button instance is of a different type to the one used otherwise
            // and using the button directly would be a failing type cast
            if (button is System.Windows.UIElement)
            {
                button.Initialise(Device, new[] { "Root.SetupTools" }, Strings.SR.SetupSectionTitle);
                button.ImageSourceLarge = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/SetupTools.png"));
                button.MinWidth = SplitButtonWidth;
                if (button.HasItems)
                {
                    // system button
                    IRibbonStackPanel systemButtonStack = IoC.TryGetInstance<IRibbonStackPanel>();

                    // See CC2019-383: if this button is not cast to a UIElement, the Add() here will fail as it does not
                    // legitimately derive from UIElement as the compiler might believe from the interface types' definitions
                    systemButtonStack.Children.Add(button as System.Windows.UIElement);
                    setupItems.Add(systemButtonStack);
                }
            }

            return setupItems;
        }

        /// <summary>
        /// Follows the same steps as GetSetupItems, with the button scoped to Root.Monitoring and
        /// using the diagnostics title and image.
        /// </summary>
        private IEnumerable<object> GetDiagnosticItems()
        {
            List<object> diagnosticsItems = new List<object>(GetSectionItems(DiagnosticsSectionContent));

            IRibbonDeviceViewSplitButton button = IoC.TryGetInstance<IRibbonDeviceViewSplitButton>();
            
            // the access to the button is through an IRibbonDeviceViewSplitButton interface
            // when loaded through the SDK's MEF, the button instance is of a different type to the one used otherwise
            // and using the button directly would be a failing type cast
            if (button is System.Windows.UIElement)
            {
                button.Initialise(Device, new[] { "Root.Monitoring" }, Strings.SR.DiagnosticsSectionTitle);
                button.ImageSourceLarge = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("Images/Diagnostics.png"));
                button.MinWidth = SplitButtonWidth;
                if (button.HasItems)
                {
                    // system button
                    IRibbonStackPanel systemButtonStack = IoC.TryGetInstance<IRibbonStackPanel>();
                    // See CC2019-383: if this button is not cast to a UIElement, the Add() here will fail as it does not
                    // legitimately derive from UIElement as the compiler might believe from the interface types' definitions
                    systemButtonStack.Children.Add(button as System.Windows.UIElement);
                    diagnosticsItems.Add(systemButtonStack);
                }
            }

            return diagnosticsItems;
        }

        /// <summary>
        /// Reads the tokens in order, so item order follows the content string. Null or empty input
        /// gives an empty list, and unrecognised tokens add nothing.
        /// </summary>
        private IEnumerable<object> GetSectionItems(string sectionContent)
        {
            List<object> sectionItems = new List<object>();
            if (string.IsNullOrEmpty(sectionContent))
            {
                return sectionItems;
            }

            IOrderedEnumerable<IProjectHomepageView> viewInfos = null;

            string[] views = sectionContent.Split(new[] { ';' });
            foreach (string view in views)
            {
                if (view == @"Listings")
                {
                    IRibbonStackPanel systemButtonStack = IoC.TryGetInstance<IRibbonStackPanel>();
                    if (((IDeviceViewInfo)MainProjectViewManager.GetViewInfo(ListingsViewId)).IsValidViewForDevice(Device))
                    {
                        IRibbonFilteredMenuSplitButton button = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();
                        
                        // the access to the button is through an IRibbonFilteredMenuSplitButton interface
                        // when loaded through the SDK's MEF, the button instance is of a different type to the one used otherwise
                        // and using the button directly would be a failing type cast
                        if (button is System.Windows.UIElement)
                        {
                            button.InitialiseAsParameterListing(Device);
                            button.MinWidth = SplitButtonWidth;
                            if (button.HasItems)
                            {
                                // See CC2019-383: if this button is not cast to a UIElement, the Add() here will fail as it does not
                                // legitimately derive from UIElement as the compiler might believe from the interface types' definitions
                                systemButtonStack.Children.Add(button as System.Windows.UIElement);
                                sectionItems.Add(systemButtonStack);
                            }
                        }
                    }
                }
                else if (view == @"BlockDiagrams")
                {
                    // Block diagrams are offered only when the filter factory gives at least one
                    // filter and the view info accepts the device.
                    bool optionCategoryIsNotAvailableForDevice = !_blockDeviceFilterFactory.CreateMenuFilters(Device).Any();
                    IViewInfo viewInfo = MainProjectViewManager.GetViewInfo(BlockDiagramViewId);
                    if (!optionCategoryIsNotAvailableForDevice && ((IDeviceViewInfo)viewInfo).IsValidViewForDevice(Device))
                    {
                        IRibbonStackPanel systemButtonStack = IoC.TryGetInstance<IRibbonStackPanel>();
                        IRibbonFilteredMenuSplitButton button = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();
                        
                        // the access to the button is through an IRibbonFilteredMenuSplitButton interface
                        // when loaded through the SDK's MEF, the button instance is of a different type to the one used otherwise
                        // and using the button directly would be a failing type cast
                        if (button is System.Windows.UIElement)
                        {
                            button.InitialiseAsBlockDiagram(Device);
                            button.MinWidth = SplitButtonWidth;
                            if (button.HasItems)
                            {
                                systemButtonStack.Children.Add(button as System.Windows.UIElement);
                                sectionItems.Add(systemButtonStack);
                            }
                        }
                    }
                }
                else if (view.StartsWith(@"Root."))
                {
                    // Fetched once and reused for every Root. token in this call.
                    viewInfos ??= MainProjectViewManager.GetViewInfos<IProjectHomepageView>().OrderBy(t => t.CategoryIndex);
          
                    foreach (IProjectHomepageView item in viewInfos)
                    {
                        if (item.ViewId == BlockDiagramViewId || item.ViewId == ListingsViewId)
                        {
                            continue;
                        }

                        if (item is IDeviceViewInfo deviceView && item.Category == view && deviceView.IsValidViewForDevice(Device))
                        {
                            sectionItems.Add(new ViewInfoAndCommand(item, Device));
                        }
                    }
                }
                else if (view.EndsWith(@"Command"))
                {
                    // A missing command is logged and skipped; a command that is found is added
                    // only when available in this context.
                    Command command = _commandManager.GetCommandByName(view);

                    if (command is null)
                    {
                        Logger.Warn($"Failed to find command named {view}");
                        continue;
                    }

                    if (command.IsAvailable(new CommandContext(this, Device)))
                    {
                        sectionItems.Add(command);
                    }
                }
            }

            return sectionItems;
        }

        /// <summary>
        /// Forwards to every IViewEvents found in the sections, logging each failure so the
        /// remaining views are still notified.
        /// </summary>
        public void OnViewActivated()
        {
            foreach (IViewEvents events in GetViewsToNotify())
            {
                try
                {
                    events.OnViewActivated();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Same forwarding and per-view error logging as OnViewActivated.
        /// </summary>
        public void OnViewDeactivated()
        {
            foreach (IViewEvents events in GetViewsToNotify())
            {
                try
                {
                    events.OnViewDeactivated();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// The same args object is passed to each contained view, and failures are logged per view.
        /// </summary>
        public void OnViewClosing(ViewClosingEventArgs args)
        {
            foreach (IViewEvents events in GetViewsToNotify())
            {
                try
                {
                    events.OnViewClosing(args);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Handlers are detached before closing, so later drive or ViewCreated events no longer
        /// reach this instance. Each contained view is then closed and disposed.
        /// </summary>
        public void OnViewClosed()
        {
            if (Drive != null)
            {
                Drive.OnlineStateChanged -= OnDriveOnlineStateChanged;
            }

            if (WidgetViewManager != null)
            {
                WidgetViewManager.ViewCreated -= OnViewCreated;
            }

            foreach (IViewEvents events in GetViewsToNotify())
            {
                CloseAndDispose(events);
            }
        }

        /// <summary>
        /// Yields each section's AdditionalContent, each item, and each SectionWidgetViewModel's
        /// Widget that implements IViewEvents; a wrapper that implements it and wraps one yields
        /// both.
        /// </summary>
        private IEnumerable<IViewEvents> GetViewsToNotify()
        {
            foreach (HomepageSectionViewModel section in Sections)
            {
                if (section.AdditionalContent is IViewEvents viewEvents)
                {
                    yield return viewEvents;
                }

                foreach (object item in section.Items)
                {
                    if (item is IViewEvents events)
                    {
                        yield return events;
                    }

                    if (item is SectionWidgetViewModel widget)
                    {
                        if (widget.Widget is IViewEvents widgetEvents)
                        {
                            yield return widgetEvents;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the sections like GetViewsToNotify but collects IView; used to find widgets to
        /// remove and ViewIds already shown.
        /// </summary>
        private IEnumerable<IView> GetAllViews()
        {
            foreach (HomepageSectionViewModel section in Sections)
            {
                if (section.AdditionalContent is IView view)
                {
                    yield return view;
                }

                foreach (object item in section.Items)
                {
                    if (item is IView itemView)
                    {
                        yield return itemView;
                    }

                    if (item is SectionWidgetViewModel widget)
                    {
                        if (widget.Widget is IView widgetView)
                        {
                            yield return widgetView;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static so that the static CloseAndDispose can log as well.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
