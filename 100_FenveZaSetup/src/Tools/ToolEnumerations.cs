namespace FenveZa.Setup.Tools {
	public enum ToolType {
		LogicalOnly,
		Setup,
		Transfer,
		Diagnostics
	}

	/// <summary>
	/// Whether a tool needs a live drive connection.
	/// </summary>
	public enum ToolOnlineMode {
		// Can work on or offline.
		Combined,

		OfflineOnly,

		OnlineOnly
	}

	public enum ToolLocation {
		Workspace,
		Panel,
		Modal
	}
}
