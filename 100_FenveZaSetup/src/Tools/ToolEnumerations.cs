namespace FenveZa.Setup.Tools {
	public enum ToolType {
		LogicalOnly,
		Setup,
		Transfer,
		Diagnostics,
		// The names the drive setup tools (FenveZa.Setup.Workspaces.DriveSetup) use. A container node: the drive setup
		// view treats None as a folder and the tool list leaves Node entries out but keeps their children.
		None = LogicalOnly,
		Node = LogicalOnly,
		Logical = LogicalOnly,
		// Kinds only the tools themselves name; no reader tells them apart.
		Document = 17,
		Listing = 18,
		Maintenance = 19,
		Slot,
		Docking,
		Dockable,
		DockableHeaderless,
		Tool,
		Root,
		Configuration,
		WorkspaceToolInfo,
		Standalone,
		Supplementary,
		FlyoutLeft,
		Workspace,
		// The drive setup view (FenveZa.Connect.Views.Drive.General) leaves browser tools out of its tool list.
		Browser
	}

	/// <summary>
	/// Whether a tool needs a live drive connection.
	/// </summary>
	public enum ToolOnlineMode {
		// Can work on or offline.
		Combined,

		OfflineOnly,

		OnlineOnly,

		// The names the drive setup tools (FenveZa.Setup.Workspaces.DriveSetup) use.
		Both = Combined,
		Offline = OfflineOnly,
		RequireConnection = OnlineOnly,
		// Named by the EtherCAT object viewer and the MCi programs tools; their meaning is not known from the code.
		Mode1 = 3,
		Mode3 = 4
	}

	public enum ToolLocation {
		Workspace,
		Panel,
		Modal,
		// A tool the drive setup view (FenveZa.Connect.Views.Drive.General.DriveSetup) neither opens nor closes.
		None = 3,
		// A panel docked beside the tool that opens it (the scope's tuning panel in FenveZa.Setup.Workspaces.DriveSetup).
		Anchorable = 4
	}
}
