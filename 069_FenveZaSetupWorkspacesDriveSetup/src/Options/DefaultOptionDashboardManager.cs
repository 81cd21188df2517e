/*
 * Code-behind for the dashboard control shown for an option device. The constructor collects the
 * commands from a fixed id list that are available for this option and looks up the parameter
 * reference guide command. It then fills Content either from a shared content provider or from the
 * XAML. On close, provider content that is disposable is disposed before the base close logic
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using FenveZa.Common.Utils.MVVM;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options
{
    public partial class DefaultOptionDashboard : ToolUserControl
    {
        /// <summary>
        /// Resolved once per type. It may be null, which is why the constructor uses a
        /// null-conditional check.
        /// </summary>
        private static readonly IToolContentProvider ToolContentProvider = Core.SystemInstances.GetInstance<IToolContentProvider>("");
        /// <summary>
        /// The order here is the order in which available commands appear in Commands.
        /// </summary>
        private static readonly string[] PossibleOptionCommandIds = new string[]
        {
            "DefaultOptionCommand",
            "ResetDeviceCommand",
            "DeployWebpagesCommand",
            "DeployUserProgramCommand",
            "DeployFPGAFirmwareCommand",
            "DeleteUserProgramCommand"
        };

        public override bool EnforceDriveDisabled => false;

        public IToolCommand ParameterReferenceGuideCommand { get; }

        /// <summary>
        /// List of drive options that need to be enabled to work
        /// </summary>
        private static List<int> _driveEnabledOptions = new List<int>()
        {
            66036
        };

        /// <summary>
        /// Commands is created by its property initializer before this body runs, so Add is usable
        /// here.
        /// </summary>
        public DefaultOptionDashboard(IToolInfo toolInfo, Devices.IDevice option) : base(toolInfo, option)
        {
            foreach (var commandId in PossibleOptionCommandIds)
            {
                var command = Core.CommandProvider.GetCommand(commandId);
                // Ids the provider doesn't know, and commands not available for this option, are
                // skipped.
                if (command != null && command.IsAvailable(option))
                {
                    this.Commands.Add(command);
                }
            }

            this.ParameterReferenceGuideCommand = Core.CommandProvider.GetCommand("Virgo.UI.Views.GT8.DriveHelpView");

            // Search for a content provider (e.g. workbench sequences), or use the XAML to create the content
            if (ToolContentProvider?.ProvidesContentFor(toolInfo) == true)
            {
                // When a provider handles this toolInfo, InitializeComponent is never called, so
                // elements defined in the XAML do not exist.
                this.Content = ToolContentProvider.GetContent(toolInfo);

                if (this.Content == null)
                {
                    // Log error if content is suppose to be provided but it's not.
                    Logger.Error(string.Format("Dashboard Content Provider - No content returned. Blank screen for option {0}", option?.Classifier));
                }
            }
            else
            {
                this.InitializeComponent();
            }

        }

        public ObservableCollection<IToolCommand> Commands { get; } = new ObservableCollection<IToolCommand>();

        /// <summary>
        /// Content is disposed and cleared before the base close logic, so provider-supplied
        /// content does not outlive the control.
        /// </summary>
        public override void OnControlClosed()
        {
            if (this.Content is IDisposable disposable)
            {
                disposable.Dispose();
            }

            this.Content = null;

            base.OnControlClosed();
        }
    }
}
