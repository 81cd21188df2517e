/*
 * Builds a ribbon context tab that holds one motors tab with a database group of two buttons, each
 * bound to a lazily created command that opens a modal dialog. The constructor stores the main
 * view model and then builds the tab, resolving the ribbon item factory that AddButton depends on.
 * The picker command shows a dialog bound to the view model's picker and, on OK, copies the chosen
 * motor. The add command builds a custom motor from the selected motor type wrapper and motor map,
 * asks for a model name, and stores the motor only if the user confirms.
 */
using System.Windows;
using System.Windows.Input;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.MotorTypes;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Strings;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.MotorSetup.Views;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.ContextTab
{
    class ContextTabBuilder
    {
        #region Constructor

        public ContextTabBuilder(MotorSetupViewModel mainViewModel)
        {
            // The field is set before the tab is built because the commands created during the
            // build can query CanAddCustomMotor, which reads it.
            _mainViewModel = mainViewModel;

            CreateContextTab();
        } 

        #endregion

        #region Properties
        public IRibbonContextTabCollection ContextTab { get; private set; }
        public ICommand ShowMotorPickerDialogCommand
        {
            // Created on first read and cached, so the ribbon button and any other binding share
            // the same command instance.
            get { return _showMotorPickerDialogCommand ?? (_showMotorPickerDialogCommand = new DelegateCommand(ShowMotorPickerDialog)); }
        }
        public ICommand AddMotorCommand
        {
            // The can-execute delegate keeps the button disabled while no motor type wrapper is
            // selected.
            get { return _addMotorCommand ?? (_addMotorCommand = new DelegateCommand(AddCustomMotor, CanAddCustomMotor)); }
        } 
        #endregion

        #region Create Methods
        /// <summary>
        /// Create the context tab and all of its buttons
        /// </summary>
        private void CreateContextTab()
        {
            // Kept in a field because AddButton creates its buttons through it, so this must run
            // before any AddButton call.
            _ribbonItemFactory = IoC.GetInstance<IRibbonItemFactory>();

            // A second call would reuse the existing collection and append another motors tab to
            // it.
            if (ContextTab == null)
            {
                ContextTab = _ribbonItemFactory.Create<IRibbonContextTabCollection>(SR.MotorSetupTitle);
                ContextTab.Color = System.Windows.Media.Colors.LightBlue;
            }

            var motorsRibbonTab = _ribbonItemFactory.Create<IRibbonTab>(SR.MotorsRibbonTabHeader);

            var databaseRibbonGroup = _ribbonItemFactory.Create<IRibbonGroup>(SR.DatabaseRibbonGroupHeader);
            databaseRibbonGroup.Add(AddButton(SR.ShowMotorPickerDialogCommandTitle, ShowMotorPickerDialogCommand, "Images/ShowMotorPickerDialogCommand.png", SR.ShowMotorPickerDialogCommandToolTip));
            databaseRibbonGroup.Add(AddButton(SR.AddMotorCommandTitle, AddMotorCommand, "Images/ListAdd.png", SR.AddMotorCommandToolTip));
            
            motorsRibbonTab.Add(databaseRibbonGroup);
            ContextTab.Add(motorsRibbonTab);
        }
        #endregion
        private void ShowMotorPickerDialog()
        {
            MotorPickerDialogView motorPickerDialogView = new MotorPickerDialogView
                                                                {
                                                                    Owner = Application.Current.MainWindow,
                                                                    DataContext = _mainViewModel.MotorPickerDialog
                                                                };

            // ShowDialog blocks until the dialog closes; a false or null result counts as cancel,
            // and nothing is copied.
            bool? result = motorPickerDialogView.ShowDialog();

            if (result == true)
            {
                _mainViewModel.CopyMotorData(_mainViewModel.MotorPickerDialog.SelectedMotor);

                // The advice applies only when the picked motor type is RPMNoEnc.
                if (_mainViewModel.MotorPickerDialog.SelectedMotorType == MotorType.RPMNoEnc)
                {
                    // This is a direct cast, so it throws InvalidCastException if AssociatedObject
                    // does not implement IDevice.
                    var device = (IDevice)_mainViewModel.AssociatedObject;

                    // For example, version 1160000 or 0 shows the advice, while 1159999 skips it.
                    if (device.FirmwareVersion >= 1160000 || device.FirmwareVersion == 0)
                        MessageDialog.Info(SR.LsrpmAdvice, SR.LsrpmAdviceTitle, null);
                }
            }
        }

        private void AddCustomMotor()
        {
            // This parameterless overload lets the command act on whichever motor map is selected
            // when it runs.
            AddCustomMotor(_mainViewModel.SelectedMotorMap);
        }
        private void AddCustomMotor(MotorMapViewModel motorMap)
        {
            // The motor is built before the prompt; if the user cancels, it is simply dropped and
            // never added to the database.
            var newMotor = _mainViewModel.MotorTypeManager.SelectedMotorTypeWrapper.CreateCustomMotor(motorMap, _mainViewModel);

            var defaultModelName = _mainViewModel.MotorTypeManager.SelectedMotorTypeWrapper.GenerateDefaultModelName(motorMap);
            PromptToAddCustomMotor(newMotor, defaultModelName);
        }

        private void PromptToAddCustomMotor(MotorDatabase.IMotor newMotor, string defaultModelName)
        {
            var newCustomMotorDialogView = new NewCustomMotorDialogView { Owner = Application.Current.MainWindow };
            var newCustomMotorDialogViewModel = new NewCustomMotorDialogViewModel(_mainViewModel, defaultModelName);
            newCustomMotorDialogView.DataContext = newCustomMotorDialogViewModel;

            var result = newCustomMotorDialogView.ShowDialog();

            if (result == true)
            {
                newMotor.Model = newCustomMotorDialogViewModel.ModelName;
                // The custom flag is a string taken from the SR resource, not a bool.
                newMotor.IsCustom = SR.IsCustom;
                _mainViewModel.MotorPickerDialog.MotorDatabaseHost.AddCustomMotor(newMotor);
            }
        }

        private bool CanAddCustomMotor()
        {
            return _mainViewModel.MotorTypeManager.SelectedMotorTypeWrapper != null;
        }
        #region Helper Methods
        /// <summary>
        /// Add a button to the context tab
        /// </summary>
        /// <param name="caption">Button caption</param>
        /// <param name="command">Command to be bound to button</param>
        /// <param name="imageFileName">Button image path, relative to this assembly</param> 
        /// <param name="tooltip">Button tooltip</param>
        private FenveZa.ActivityShell.UI.Ribbon.IRibbonButtonControl AddButton(string caption, System.Windows.Input.ICommand command, string imageFileName, string tooltip)
        {
            var button = _ribbonItemFactory.Create<IRibbonButtonControl>(caption);

            button.Command = command;
            button.ToolTip = tooltip;

            // The path is resolved against this assembly, so the image files must be compiled into
            // it as resources.
            button.ImageUri = PackUriHelper.CreateAssemblyRelativeUri(imageFileName);

            return button;
        } 
        #endregion

        #region Data
        private readonly MotorSetupViewModel _mainViewModel;
        /// <summary>
        /// This stays null until CreateContextTab assigns it.
        /// </summary>
        private IRibbonItemFactory _ribbonItemFactory;

        private ICommand _showMotorPickerDialogCommand;
        private ICommand _addMotorCommand;
        #endregion
    }
}
