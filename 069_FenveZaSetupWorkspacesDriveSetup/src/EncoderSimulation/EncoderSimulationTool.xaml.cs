/*
 * Hosts the simulated encoder output view and lets that view open the motor tool of the same
 * drive. The constructor takes SourceMenu from a SimulatedEncoderToolInfo when one is passed, then
 * builds the XAML tree. After that it waits for the main view's NotifyInitialised event to hook
 * the view model's RequestMotorAndFeedbackTool event to a handler that looks up and opens the
 * motor tool.
 */
using FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Motor;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.EncoderSimulation
{
    using System;

    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Controls;

    /// <summary>
    /// Interaction logic for EncoderSimulationTool.xaml
    /// </summary>
    public partial class EncoderSimulationTool
    {
        public int SourceMenu
        {
            get => _sourceMenu;
            set
            {
                if (value == _sourceMenu)
                    return;
                _sourceMenu = value;
                OnPropertyChanged("SourceMenu");
            }
        }
    
        private int _sourceMenu;

        public EncoderSimulationTool(IToolInfo info) : base(info)
        {
            if (info is SimulatedEncoderToolInfo simulatedEncoderToolInfo)
            {
                // SourceMenu is set before InitializeComponent so the value is in place when the
                // XAML elements are created; other info types leave it at 0.
                SourceMenu = simulatedEncoderToolInfo.SourceMenu;
            }
            InitializeComponent();

            if (EncoderSetupMainView != null)
            {
                EncoderSetupMainView.NotifyInitialised += (sender, args) =>
                {
                    // To request the subscription.
                    if (EncoderSetupMainView.DataContext is EncoderMainViewModel viewModel)
                    {
                        // Removing the handler before adding it keeps a single subscription even
                        // if NotifyInitialised fires more than once.
                        viewModel.RequestMotorAndFeedbackTool -= RequestMotorAndFeedbackTool;
                        viewModel.RequestMotorAndFeedbackTool += RequestMotorAndFeedbackTool;
                    }
                };
            }
        }

        private void RequestMotorAndFeedbackTool(object sender, EventArgs e)
        {
            var workspaceDriveTools = ToolInfo.WorkspaceDrive.Tools;
            var drivemotoronTool = workspaceDriveTools.FindTool(MotorToolFactory.MotorGuid);
            // If the drive has no motor tool, the request is ignored.
            if (drivemotoronTool != null)
                ToolInfo.WorkspaceDrive.OpenTool(drivemotoronTool);
        }
    }
}
