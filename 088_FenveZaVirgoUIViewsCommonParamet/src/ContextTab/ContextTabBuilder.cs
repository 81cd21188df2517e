/*
 * Builds the yellow contextual ribbon tab that goes with a parameter listing view, and supplies
 * the commands behind its buttons. Initialise must run first: it stores the listing view model and
 * the associated object, usually a device. CreateContextTab then adds compare, print, columns and
 * view-style groups, plus a notes group for a custom list that already has a file path. Commands
 * are created on first read and cached in fields; most of them read ViewModel or AssociatedObject
 * without null checks. Print, preview and PDF export all go to the imported printing manager, with
 * a header from the print header factory and report data built from the device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Files;
using FenveZa.Services.Print;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Common.DriveControls.Enums;
using FenveZa.Virgo.Common.DriveControls.ParameterListings;
using FenveZa.Virgo.Common.DriveControls.ViewModels;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Strings;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.ViewModels;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.ViewInfo;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Views;
using Forms = System.Windows.Forms;
using NLog;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.ContextTab
{
    /// <summary>
    /// Builder class to create and shutdown parameter listings ribbon tab.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal partial class ContextTabBuilder
    {
        #region Constants and fields

        /// <summary>
        /// The other drive's values column is added and removed under this key, so both the add and
        /// the toggle-off path must use the same value.
        /// </summary>
        private const string OtherDriveColumnKey = "OtherDrive";
        private const string OnlineColumnKey = "Connected";
        internal static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Kept between builds: CreateContextTab creates a collection only when this is null, so a
        /// collection set beforehand through ContextTab is reused and the listings tab is appended
        /// to it.
        /// </summary>
        private IRibbonContextTabCollection _contextTab;

        /// <summary>
        /// Each command field stays null until its property is first read; the property then
        /// creates or looks up the command and stores it here.
        /// </summary>
        private ICommand _compareAgainstFileCommand;
        private ICommand _compareAgainstDriveCommand;
        private ICommand _compareAgainstDefaultsCommand;
        private ICommand _printDataCommand;
        private ICommand _printPreviewDataCommand;
        private ICommand _exportDataCommand;
        private ICommand _resetColumnPropertiesCommand;
        private ICommand _viewNormalListCommand;
        private ICommand _viewLargeListCommand;
        private ICommand _viewSmallTilesCommand;
        private ICommand _viewMediumTilesCommand;
        private ICommand _viewLargeTilesCommand;
        private ICommand _showNotesCommand;

        /// <summary>
        /// Imported by composition, but CreateContextTab replaces it with an instance from the IoC
        /// container before building anything.
        /// </summary>
        [Import]
        private IRibbonItemFactory _ribbonItemFactory;

        /// <summary>
        /// May be null; Print and OnExportPdfData then log an error and return without printing.
        /// </summary>
        [Import(typeof(IPrintingManager))]
        private IPrintingManager _printingManager;

        [Import]
        private ActivityShell.Commands.ICommandManager _commandManager;

        /// <summary>
        /// When null, CreateDrivePrintHeader returns null and that null header is passed to the
        /// printing manager.
        /// </summary>
        [Import]
        private IPrintHeaderFactory _printHeaderFactory;

        /// <summary>
        /// Supplies the hidable columns that get check-boxes, and carries out the column reset.
        /// </summary>
        [Import]
        private ParameterListingColumnManager _parameterListingColumnManager;

        #endregion Constants and fields

        #region Properties

        internal IRibbonContextTabCollection ContextTab
        {
            get => _contextTab;
            set => _contextTab = value;
        }

        /// <summary>
        /// Set by Initialise; the commands and IsCustomListingView dereference it directly.
        /// </summary>
        internal ListingViewModel ViewModel { get; private set; }

        /// <summary>
        /// The object the listing belongs to. Printing and PDF export need an IDevice,
        /// compare-with-drive needs a CTItem whose parent is the project, and both compare buttons
        /// receive it as their command parameter.
        /// </summary>
        internal object AssociatedObject { get; private set; }

        internal bool IsInitialised { get; private set; }

        /// <summary>
        /// True only when the associated object is a device whose ValueProvider is an
        /// ICommsValueProvider.
        /// </summary>
        internal bool IsOnlineDrive
        {
            get
            {
                return AssociatedObject is IDevice && (AssociatedObject as IDevice).ValueProvider is ICommsValueProvider;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initialize system information.
        /// </summary>
        /// <param name="listingViewModel">The View Model.</param>
        /// <param name="associatedObject">Object to base the information on.</param>
        /// <param name="activeActivityId">The active Activity Id.</param>
        internal void Initialise(ListingViewModel listingViewModel, object associatedObject, string activeActivityId)
        {
            // Both must be set before CreateContextTab runs, because it reads AssociatedObject for
            // the compare buttons and ViewModel to decide on the notes group.
            this.ViewModel = listingViewModel;
            this.AssociatedObject = associatedObject;

            this.IsInitialised = true;

            this.CreateContextTab();
        }

        private void CreateContextTab()
        {
            // The container instance overwrites the imported factory, so every item in the tab
            // comes from the container's factory.
            _ribbonItemFactory = Core.IoC.GetInstance<IRibbonItemFactory>();

            // Only the first build creates the collection; calling Initialise again adds a second
            // listings tab to the same collection.
            if (_contextTab == null)
            {
                _contextTab = _ribbonItemFactory.Create<IRibbonContextTabCollection>(SR.ListingsContextHeading);
                _contextTab.Color = Colors.Yellow;
            }

            var listingsTab = _ribbonItemFactory.Create<IRibbonTab>(SR.ListingsTabHeader);

            var compareGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.TabValueCompareHeading);
            // Both compare buttons use shell commands looked up by name and receive
            // AssociatedObject as their parameter, so the command knows which item to compare.
            var comparePopUpItems = AddButton(SR.CompareWithDefaultsCommandTitle, CompareAgainstDefaultsCommand, "Images/Compare Defaults.png");
            comparePopUpItems.CommandParameter = AssociatedObject;
            compareGroup.Add(comparePopUpItems);
            comparePopUpItems = AddButton(SR.CompareWithFileCommandTitle, CompareAgainstFileCommand, "Images/Compare.png");
            comparePopUpItems.CommandParameter = AssociatedObject;
            compareGroup.Add(comparePopUpItems);

            var printGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.TabValuePrintHeading);
            printGroup.Add(AddButton(SR.Print, PrintDataCommand, "Images/Print.png"));
            printGroup.Add(AddButton(SR.PrintPreview, PrintPreviewDataCommand, "Images/PrintPreview.png"));
            printGroup.Add(AddButton(SR.PDFExport, ExportPDFDataCommand, "Images/ExportPDF.png"));

            var columnsGroup = CreateColumnsRibbonGroup();

            var viewsGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.TabValueViewHeading);
            var viewItems = new List<IRibbonButtonControl>();
            viewItems.Add(AddButton(SR.NormalList, ViewNormalListCommand, "Images/ViewStyleNormalList.png"));
            viewItems.Add(AddButton(SR.LargeList, ViewLargeListCommand, "Images/ViewStyleLargeList.png"));
            viewItems.Add(AddButton(SR.SmallTiles, ViewSmallTilesCommand, "Images/ViewStyleSmallTiles.png"));
            viewItems.Add(AddButton(SR.MediumTiles, ViewMediumTilesCommand, "Images/ViewStyleMediumTiles.png"));
            viewItems.Add(AddButton(SR.LargeTiles, ViewLargeTilesCommand, "Images/ViewStyleLargeTiles.png"));
            // The five view-style buttons share one drop-down, which always shows the normal-list
            // image whatever style is active.
            viewsGroup.Add(AddComboBox(SR.TabValueViewHeading, SR.ToolTipView, viewItems, "Images/ViewStyleNormalList.png"));

            listingsTab.Add(compareGroup);
            listingsTab.Add(printGroup);
            listingsTab.Add(columnsGroup);
            listingsTab.Add(viewsGroup);
            // Whether the notes group exists is decided once, at build time; a custom list path
            // loaded later does not add it.
            if (IsCustomListingView())
            {
                var notesGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.TabValueNotesHeading);
                notesGroup.Add(AddButton(SR.ViewNotes, ShowNotesCommand, "Images/Notes.png"));
                listingsTab.Add(notesGroup);
            }

            _contextTab.Add(listingsTab);
        }

        /// <summary>
        /// Generate a ribbon button control with the specified parameters.
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <param name="command">The command to execute on click.</param>
        /// <param name="imageFileName"> Full name of the image file.</param>
        /// <returns>The new ribbon button control.</returns>
        private IRibbonButtonControl AddButton(string caption, ICommand command, string imageFileName)
        {
            // Image names are resolved relative to this assembly, so each image must be a resource
            // in it.
            var button = _ribbonItemFactory.Create<IRibbonButtonControl>(caption);
            button.Command = command;
            button.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(imageFileName);

            return button;
        }

        /// <summary>
        /// Create the parameter listing columns ribbon group.
        /// </summary>
        /// <returns>The new ribbon group.</returns>
        private IRibbonGroup CreateColumnsRibbonGroup()
        {
            var columnsGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.TabValueSettingsHeading);
            var horizontalItems = new List<IRibbonItem>();
            IRibbonButtonControl resetButton;

            // Use the Drive's list of columns
            foreach (var column in _parameterListingColumnManager.HidableColumns)
            {
                horizontalItems.Add(CreateColumnCheckBox(column));
            }

            // The separator and the reset button come after the check-boxes, inside the same
            // drop-down.
            IRibbonSeparator separator = _ribbonItemFactory.Create<IRibbonSeparator>();
            horizontalItems.Add(separator);

            resetButton = AddButton(SR.ResetColumnPropertiesCommandTitle, ResetColumnPropertiesCommand, "Images/ResetColumnProperties.png");
            resetButton.ToolTip = SR.ResetColumnPropertiesCommandToolTip;
            horizontalItems.Add(resetButton);

            columnsGroup.Add(AddComboBox(SR.TabValueColumnsHeading, SR.ToolTipColumns, horizontalItems, "Images/ColumnProperties.png"));

            return columnsGroup;
        }

        /// <summary>
        /// Creates a check-box item that's bound to the specified parameter listings column,
        /// responding to its IsVisible changes.
        /// </summary>
        /// <param name="column">The parameter listings column.</param>
        /// <returns>The new ribbon check-box control.</returns>
        private IRibbonCheckBoxControl CreateColumnCheckBox(CustomisableColumn column)
        {
            var checkBox = _ribbonItemFactory.Create<IRibbonCheckBoxControl>();
            checkBox.ToolTip = SR.ToolTipShowHideColumn;

            // Bind check-box state to column visibility...
            var element = checkBox as DependencyObject;
            if (element != null)
            {
                // The check state follows the column's IsVisible, and the label follows its
                // Caption, both read from the column object itself.
                BindingOperations.SetBinding(element, ButtonBase.IsCheckedProperty, new Binding { Path = new PropertyPath("IsVisible"), Source = column });
                BindingOperations.SetBinding(element, ControlBase.LabelProperty, new Binding { Path = new PropertyPath("Caption"), Source = column });
            }

            return checkBox;
        }

        /// <summary>
        /// Generate a ribbon combo box with the specified parameters.
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="buttons">The buttons the combo box contains.</param>
        /// <param name="imageFileName">Full name of the image file.</param>
        /// <returns>The new ribbon combo box.</returns>
        private IRibbonItem AddComboBox(string caption, string tooltip, IEnumerable<IRibbonItem> buttons, string imageFileName)
        {
            var comboBox = _ribbonItemFactory.Create<IRibbonComboControl>(caption);
            comboBox.ToolTip = tooltip;
            comboBox.ItemsSource = buttons;
            comboBox.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(imageFileName);

            return comboBox;
        }

        /// <summary>
        /// Indicates if the current viewmodel of the listing view
        /// is MainViewModel (used for a CustomList)
        /// and if we already have a file path loaded
        /// </summary>
        private bool IsCustomListingView()
        {
            // The MainViewModel behind a custom list is reached through the Target of the view's
            // filter delegate. If the filter is a method of some other object, or a static method
            // whose Target is null, the result is false.
            if (ViewModel.IsCustom)
            {
                var innerModel = ViewModel.AllParametersView.Filter.Target as MainViewModel;
                if (innerModel != null)
                {
                    return !String.IsNullOrEmpty(innerModel.CustomListPath);
                }
            }

            return false;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Looked up by name; if the command manager returns null, the lookup is repeated on every
        /// read because the ?? test fails again.
        /// </summary>
        public ICommand CompareAgainstFileCommand =>
            _compareAgainstFileCommand ?? (_compareAgainstFileCommand = _commandManager.GetCommandByName("Views.Compare.CompareDriveWithFile"));

        /// <summary>
        /// Takes an object parameter so the toggle button's state can reach CompareAgainstDrive.
        /// </summary>
        public ICommand CompareAgainstDriveCommand => _compareAgainstDriveCommand ?? (_compareAgainstDriveCommand = new DelegateCommand<object>(CompareAgainstDrive, CanCompareAgainstDrive));

        public ICommand CompareAgainstDefaultsCommand =>
            _compareAgainstDefaultsCommand ?? (_compareAgainstDefaultsCommand = _commandManager.GetCommandByName("Views.Compare.CompareDriveWithDefaults"));

        public ICommand PrintDataCommand => _printDataCommand ?? (_printDataCommand = new DelegateCommand(PrintData, CanPrintData));

        public ICommand PrintPreviewDataCommand => _printPreviewDataCommand ?? (_printPreviewDataCommand = new DelegateCommand(PrintPreviewData, CanPrintPreviewData));

        public ICommand ExportPDFDataCommand => _exportDataCommand ?? (_exportDataCommand = new DelegateCommand(OnExportPdfData, CanExportPDFData));

        public ICommand ResetColumnPropertiesCommand => _resetColumnPropertiesCommand ?? (_resetColumnPropertiesCommand = new DelegateCommand(ResetColumnProperties));

        public ICommand ViewNormalListCommand => _viewNormalListCommand ?? (_viewNormalListCommand = new DelegateCommand(SetViewToNormalList));

        public ICommand ViewLargeListCommand => _viewLargeListCommand ?? (_viewLargeListCommand = new DelegateCommand(SetViewToLargeList));

        public ICommand ViewSmallTilesCommand => _viewSmallTilesCommand ?? (_viewSmallTilesCommand = new DelegateCommand(SetViewToSmallTiles));

        public ICommand ViewMediumTilesCommand => _viewMediumTilesCommand ?? (_viewMediumTilesCommand = new DelegateCommand(SetViewToMediumTiles));

        public ICommand ViewLargeTilesCommand => _viewLargeTilesCommand ?? (_viewLargeTilesCommand = new DelegateCommand(SetViewToLargeTiles));

        public ICommand ShowNotesCommand => _showNotesCommand ?? (_showNotesCommand = new DelegateCommand(ShowNotes));

        private bool CanCompareAgainstDrive(object parameter)
        {
            // Comparing with another drive is allowed only for an item whose parent is the
            // project, while a current project exists and the view model is not editing.
            if (AssociatedObject is CTItem && ((CTItem)AssociatedObject).ParentGuid == CommonGuids.Project)
            {
                // Stays true only when a project manager can be resolved and it has a current
                // project.
                bool commsStarted = true;
                IProjectManager projectManager = IoC.TryGetInstance<IProjectManager>();
                if (projectManager == null || projectManager.CurrentProject == null)
                {
                    commsStarted = false;
                }

                // Also check that we are not editing
                return commsStarted && !ViewModel.Editing;
            }

            return false;
        }

        /// <summary>
        /// Printing is blocked only while a writeable item is being edited; editing a read-only
        /// item does not block it. CurrentItem is read only when Editing is true.
        /// </summary>
        private bool CanPrintData()
        {
            // Still editing?
            return !ViewModel.Editing || !ViewModel.CurrentItem.Writeable;
        }

        private bool CanPrintPreviewData()
        {
            // Still editing?
            return !ViewModel.Editing || !ViewModel.CurrentItem.Writeable;
        }

        private bool CanExportPDFData()
        {
            // Still editing?
            return !ViewModel.Editing || !ViewModel.CurrentItem.Writeable;
        }

        private void CompareAgainstDrive(object parameter)
        {
            // The previous cursor is saved so it can be restored once the dialog and column update
            // are done.
            var oldCursor = Forms.Cursor.Current;
            Forms.Cursor.Current = Forms.Cursors.WaitCursor;

            var button = parameter as ICheckableCommandParameter;
            // A checked toggle means the other-drive column is already shown, so this press
            // removes the column and unchecks the button instead of opening the drive list.
            if (button != null && button.IsChecked == true)
            {
                button.IsChecked = false;
                // The command sets IsChecked itself and marks the parameter as handled.
                button.Handled = true;

                // If button is released then remove comparison
                ViewModel.RemoveValuesColumn(OtherDriveColumnKey);

                Forms.Cursor.Current = oldCursor;
                return;
            }

            if (AssociatedObject is CTItem && ((CTItem)AssociatedObject).ParentGuid == CommonGuids.Project)
            {
                IProjectManager projectManager = IoC.TryGetInstance<IProjectManager>();
                if (projectManager == null || projectManager.CurrentProject == null)
                {
                    return;
                }

                // Every device of the current project is offered, without filtering.
                var drives = from device in projectManager.CurrentProject.Devices
                             select device;
                var listWindow = new DrivesListWindow(drives, SR.AddAvailableDriveTitle);
                // Cancelling or closing the dialog, which gives a result of false or null, leaves
                // the view unchanged.
                if (listWindow.ShowDialog() != true)
                {
                    return;
                }

                // Only a selection that is IParameters can supply values; any other selection is
                // ignored and the button stays unchecked.
                if (listWindow.SelectedDrive is IParameters)
                {
                    // The column is added under OtherDriveColumnKey, which is the key the
                    // toggle-off branch above removes.
                    ViewModel.AddValuesColumn(listWindow.SelectedDrive, OtherDriveColumnKey, listWindow.SelectedDrive.DisplayName, SR.OtherDriveColumnHeadingToolTip, false, false);
                    if (button != null)
                    {
                        button.IsChecked = true;  // Need this as we don't bind this command
                        button.Handled = true;
                    }
                }
            }

            Forms.Cursor.Current = oldCursor;
        }

        /// <summary>
        /// Shared by print and print preview; the flag changes only the PrintActionSettings.
        /// </summary>
        private void Print(bool preview)
        {
            if (_printingManager == null)
            {
                Logger.Error("Print manager is null (ContextTabBuilder.PrintData)");
                return;
            };
            if (AssociatedObject is IDevice)
            {
                IDevice device = (IDevice)AssociatedObject;

                DrivePrintHeaderSettings printHeader = CreateDrivePrintHeader(device);
                PrintActionSettings printSettings = new PrintActionSettings(preview);

                // Report data is built from the device on every call rather than kept between
                // prints.
                this._printingManager.PrintParameterListings(printHeader, BuildReportData(device), ParameterListingsCompareType.None, printSettings);
            }
            else
            {
                Logger.Error("AssociatedObject is not of type IDevice");
            }
        }

        private void OnExportPdfData()
        {
            if (_printingManager == null)
            {
                Logger.Error("Print manager is null (ContextTabBuilder.PrintData)");
                return;
            };
            // PDF export requires a device, just as printing does.
            IDevice device = AssociatedObject as IDevice;
            if (device != null)
            {
                // Get path to PDF save output
                string filePath = PromptForPDFSavePath();
                // An empty path means the save dialog was cancelled, so nothing is exported.
                if (!string.IsNullOrEmpty(filePath))
                {
                    DrivePrintHeaderSettings printHeader = CreateDrivePrintHeader(device);
                    // This constructor takes the chosen path rather than a preview flag, which
                    // sends the output to that file.
                    PrintActionSettings printSettings = new PrintActionSettings(filePath);

                    this._printingManager.PrintParameterListings(printHeader, BuildReportData(device), ParameterListingsCompareType.None, printSettings);

                    // Try to launch pdf automatically by file name association
                    if (File.Exists(filePath)) {
                        try
                        {
                            System.Diagnostics.Process.Start(filePath);
                        } catch (Exception ex)
                        {
                            Logger.Error(ex, "Failed to launch PDF after creation");
                        }
                    }
                }
            }
            else

            {
                Logger.Error("AssociatedObject is not of type IDevice");
            }
        }

        private DrivePrintHeaderSettings CreateDrivePrintHeader(IDevice device)
        {
            if (_printHeaderFactory == null)
            {
                return null;
            }
            return _printHeaderFactory.CreateDrivePrintHeader(device);
        }

        private string PromptForPDFSavePath()
        {
            // Proposes ParametersExport.pdf and lists only .pdf files.
            Forms.SaveFileDialog saveFileDialog = new Forms.SaveFileDialog()
            {
                Filter = "PDF files (*.pdf)|*.pdf",
                FileName = "ParametersExport.pdf"
            };

            if (saveFileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                return saveFileDialog.FileName;
            }

            // A cancel returns an empty string rather than null; the caller tests with
            // IsNullOrEmpty.
            return string.Empty;
        }

        private void PrintData()
        {
            this.Print(false);
        }

        private void PrintPreviewData()
        {
            this.Print(true);
        }

        private void ResetColumnProperties()
        {
            // The reset happens in the column manager; the check-boxes are bound to the columns'
            // IsVisible, so nothing in the ribbon needs updating here.
            _parameterListingColumnManager.ResetColumnProperties();
        }

        private void SetViewToNormalList()
        {
            // Each view-style command only sets ViewStyle on the view model, which holds the
            // chosen style.
            this.ViewModel.ViewStyle = ViewStyles.NormalList;
        }

        private void SetViewToLargeList()
        {
            this.ViewModel.ViewStyle = ViewStyles.LargeList;
        }

        private void SetViewToSmallTiles()
        {
            this.ViewModel.ViewStyle = ViewStyles.SmallTiles;
        }

        private void SetViewToMediumTiles()
        {
            this.ViewModel.ViewStyle = ViewStyles.MediumTiles;
        }

        private void SetViewToLargeTiles()
        {
            this.ViewModel.ViewStyle = ViewStyles.LargeTiles;
        }

        private void ShowNotes()
        {
            // This button exists only when IsCustomListingView was true at the time the tab was
            // built.
            this.ViewModel.ShowNotes();
        }
        #endregion
    }
}
