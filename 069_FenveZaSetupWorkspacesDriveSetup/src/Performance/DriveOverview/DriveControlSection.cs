/*
 * Drive-overview section sorted last (int.MaxValue) that offers a command to release drive
 * control. The command is wired to the test-move controller of the scope tool hosted by a created
 * PerformanceTuningToolInfo parent.
 */
using System;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Controls.Scope.TestMoves;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Performance.DriveOverview
{
    internal class DriveControlSection : DriveOverviewSectionBase
    {
        public DriveControlSection(IToolInfo parentToolInfo) : base(parentToolInfo)
        {
            this.Header = SR.DriveControlSectionHeader;
           
            // Controller is checked once, here. If it is null at construction, ReleaseDriveCommand
            // stays null for the section's lifetime even if the scope tool is created later.
            if (this.Controller != null)
            {
                this.ReleaseDriveCommand = new DelegateCommand(()=>
                                                               {
                                                                   // The lambda reads Controller again when it runs, so
                                                                   // it uses whichever controller is current at that
                                                                   // moment.
                                                                   this.Controller.ReleaseDriveControl();
                                                               });
            }
        }

        public override object Header
        {
            get; 
        }

        public override int Index
        {
            get
            {
                return int.MaxValue;
            }
        }

        public ICommand ReleaseDriveCommand { get; } 

        /// <summary>
        /// Recomputed on every read. It is null unless the parent is a PerformanceTuningToolInfo
        /// whose tool has been created and whose content is a ScopeTool.
        /// </summary>
        public TestMoveController Controller
        {
            get
            {
                if (this.ParentToolInfo is PerformanceTuningToolInfo parentTool &&
                    parentTool.IsToolCreated &&
                    parentTool.Content is ScopeTool scopeTool)
                {
                    return scopeTool.TestMoveController;
                }

                return null;
            }
        }
    }
}
