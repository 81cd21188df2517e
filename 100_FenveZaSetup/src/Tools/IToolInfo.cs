/*
 * Declares a tool entry in a tree, with a parent and children, location, type, online mode, owning
 * drive, image, and help source and id. Its selection, visibility and enabled flags can be set.
 * Content is typed as ITool with IsToolCreated beside it, and ClearTool, CheckToolStatus and
 * GetSection act on the entry.
 */
namespace FenveZa.Setup.Tools {

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	public interface IToolInfo : INotifyPropertyChanged {
		ToolLocation ToolLocation { get; }

		ToolType ToolType { get; }

		ToolOnlineMode OnlineMode { get; }

		IWorkspaceDrive WorkspaceDrive { get; }

		IToolInfo Parent { get; }

		Guid Guid { get; }

		Uri ImageUri { get; }

        bool Enabled { get; set; }

		bool Visible { get; set; }

		bool IsSelected { get; set; }

		bool IsToolCreated { get; }

		string Category { get; }

		string HelpSource { get; }

        string HelpId { get; }
        int Index { get; }
        object Header { get; }
        object Context { get; }
        IEnumerable<IToolInfo> Children { get; }
        ITool Content { get; }

		void CheckToolStatus();

		void ClearTool();

		IToolSection GetSection(Guid requestingToolGuid);
	}
}
