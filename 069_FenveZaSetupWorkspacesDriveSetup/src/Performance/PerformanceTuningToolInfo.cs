/*
 * Defines the performance tuning workspace tool for one drive: a scope tool with no child files,
 * whose settings live in one file built from DataFilePath, "tuning" and HiddenScopeFileExtension.
 * The constructor points the file scope at that file, has the base prepare the project folder and
 * request a scope definition for that path, and then settles visibility. When a default definition
 * is needed, fixed channel tables are matched against the device's visible parameters and padded
 * with disabled channels. The tool shows only for devices that pass
 * GetDeviceSupportsPerformanceTuning. It can replace the drive overview's section while its scope
 * view will not close.
 */
using System;
using System.IO;
using FenveZa.Common.Utils;
using FenveZa.Setup.Controls.Devices.Overview ;
using FenveZa.Setup.Controls.Scope;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Performance.DriveOverview;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Files;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Performance
{
    using System.Linq;
    using FenveZa.Devices;
    using FenveZa.Parameters;

    internal sealed class PerformanceTuningToolInfo : ScopeToolInfoBase, IDriveSetupWorkspaceInfo
    {
        /// <summary>
        /// Base name of the settings file, joined with DataFilePath and HiddenScopeFileExtension in
        /// the constructor.
        /// </summary>
        private string _fileScope = "tuning";

        /// <summary>
        /// Default analog channels in slot order. Each entry names a device parameter by group and
        /// index and sets the channel's Enabled, Fill and view group; an entry whose parameter is
        /// missing or hidden is skipped.
        /// </summary>
        static readonly (int groupId, int index, bool enabled, bool fill, int view)[] DefaultScopeParameters =
        {
             (3, 2, true, false, (int)ViewChannelGroup.One)
            ,(3, 1, true, true, (int)ViewChannelGroup.One)
            ,(4, 20, false, false, (int)ViewChannelGroup.One)
            ,(5, 5, false, false, (int)ViewChannelGroup.One)
            ,(3,3, true, false , (int)ViewChannelGroup.Two)
            ,(39,8,true, false, (int)ViewChannelGroup.Two)
        };

        /// <summary>
        /// Default digital channels, read the same way as DefaultScopeParameters.
        /// </summary>
        static readonly (int groupId, int index, bool enabled, bool fill, int view)[] DefaultDigitalScopeParameters =
        {
            (10,9,true, false, (int)ViewChannelGroup.Two)
        };

        internal PerformanceTuningToolInfo(IWorkspaceDrive device)
            : base(device)
        {
            this.Header = SR.PerformanceTuningToolInfo_Header;
            // The file scope must be set before GetScopeDefinition below, which is given its full
            // path. Path.Combine with a single argument returns that string unchanged, so the path
            // is the plain concatenation.
            FileScope = new FolderFileScope() { FileInfo = new FileInfo(System.IO.Path.Combine(DataFilePath + "\\" + _fileScope + HiddenScopeFileExtension)) };

            this.PrepareProjectDir();
            GetScopeDefinition(this.WorkspaceDrive.Device, this.FileScope.FileInfo.FullName);
            // Visibility is settled last, after the definition has been requested for the drive's
            // device.
            this.CheckToolStatus();
        }

        /// <summary>
        /// Returning false keeps AddScopeToolCommand off this tool's menu, because that command's
        /// availability depends on this flag.
        /// </summary>
        internal override bool SupportsChildFiles => false;

        public override Guid Guid => PerformanceTuningToolFactory.PerformanceTuningToolGuid;

        public override int Index => ToolOrder.SetupNode.Performance;

        public override string Category => ToolInfoBase.DriveSetupWorkspace;

        public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Scope.png");

        public override string HelpId => "tool-PerformanceTuning";

        public override ToolType ToolType => ToolType.Workspace;

        bool IDriveSetupWorkspaceInfo.InitialTool => true;

        /// <summary>Build a new scope definition for the device and return it.</summary>
        /// <param name="device">The device.</param>
        public override ScopeDefinition CreateDefaultDefinition(IDevice device)
        {
            // Every default definition gets 100000 data points, 8 analog and 8 digital channel
            // slots, and 2 disabled math channels.
            ScopeDefinition scopeDefinition = new ScopeDefinition
            {
                NumberOfDataPoints = 100000
            };

            // If all six analog defaults exist and are visible, slots 0 to 5 come from the table
            // and slots 6 and 7 are padding. If one parameter is missing, five slots are filled
            // and three padded, which still gives eight.
            this.PopulateFromDefaultCollection(device, 8, DefaultScopeParameters, scopeDefinition.AnalogChannels);
            this.PopulateFromDefaultCollection(device, 8, DefaultDigitalScopeParameters, scopeDefinition.DigitalChannels);

            for (int index = 0; index < 2; index++)
            {
                // Math channels start with no parameters and SeriesOperator.None, so they hold
                // nothing until they are configured.
                scopeDefinition.MathChannels.Add(new MathChannelViewModel(index, device, null, -1, null, -1, FenveZa.Scope.SeriesOperator.None)
                {
                    Enabled = false
                });
            }
            return scopeDefinition;
        }


        void PopulateFromDefaultCollection(IDevice device, int maxChannels, (int groupId, int index, bool enabled, bool fill, int view)[] defaultScopeParameters,
                                           ChannelCollection channels)
        {
            // Counts only the channels actually added, so skipped defaults leave no gap in the
            // channel indices.
            int assignedChannelCount = 0;
            if (defaultScopeParameters != null)
            {
                foreach ((int groupId, int index, bool enabled, bool fill, int view) scopeParameter in defaultScopeParameters)
                {
                    // The lookup can return null when the device has no parameter at that group
                    // and index.
                    IParameter? parameter = device.Parameter(scopeParameter.groupId, scopeParameter.index);

                    if (parameter != null
                        && parameter.Visible)
                    {
                        channels.Add(new ChannelViewModel(assignedChannelCount, device, parameter, -1, null, -1, FenveZa.Scope.SeriesOperator.Copy) { Enabled = scopeParameter.enabled, Fill = scopeParameter.fill, ViewIndex = scopeParameter.view });
                        assignedChannelCount++;
                    }
                }
            }

            // Pads from the first unused index up to maxChannels with disabled channels that have
            // no parameter; if the table already filled maxChannels or more, nothing is added.
            for (int index = assignedChannelCount; index < maxChannels; index++)
            {
                channels.Add(new ChannelViewModel(index, device, null, -1, null, -1, FenveZa.Scope.SeriesOperator.Copy) { Enabled = false });
            }
        }


        public override void CheckToolStatus()
        {
            // Visibility is refreshed before the base check runs, so the base works with the
            // current value.
            this.Visible = this.GetDeviceSupportsPerformanceTuning();
            base.CheckToolStatus();
        }

        /// <summary>
        /// Hide this tool if we are in regen mode
        /// </summary>
        /// <returns>Visible or not</returns>
        public bool GetDeviceSupportsPerformanceTuning()
        {
            // A missing mode or mode value 4 hides the tool whatever parameters exist. Otherwise
            // the tool is visible only when the device has "ControlWordOverride".
            if (WorkspaceDrive?.Device?.Mode == null || (int)WorkspaceDrive.Device.Mode.Value == 4)
            {
                return false;
            }
            return WorkspaceDrive.Device.Parameter("ControlWordOverride") != null;
        }

        /// <summary>
        /// Get the requested drive details section.
        /// </summary>
        /// <param name="requestingToolGuid">The guid of the tool the section is being requested from.</param>
        public override IToolSection GetSection(Guid requestingToolGuid)
        {
            // The replacement section is considered only when the drive overview asks, the drive
            // is online and this tool's content has been created.
            if (requestingToolGuid == DriveOverviewControl.Guid && DeviceHelper.IsOnline(WorkspaceDrive) && IsToolCreated)
            {
                ScopeTool scopeView = Content as ScopeTool;
                // Content that is not a ScopeTool, or a scope view that agrees to close, falls
                // through to the base section.
                if (scopeView != null && !scopeView.OnCanClose())
                {
                    return new DriveControlSection(this);
                }
            }
            return base.GetSection(requestingToolGuid);
        }

        public override void Refresh()
        {
            // Refresh is handed to the drive's main scope tool, as picked by IsMainScopeTool. This
            // tool's own children are cleared only when that tool is found, and nothing happens
            // otherwise.
            ScopeToolInfoBase scopeInfo = WorkspaceDrive.Tools.FirstOrDefault(tool => IsMainScopeTool(tool)) as ScopeToolInfoBase;

            if (scopeInfo != null)
            {
                scopeInfo.Refresh();
                InternalChildren.Clear();
            }
        }
    }
}
