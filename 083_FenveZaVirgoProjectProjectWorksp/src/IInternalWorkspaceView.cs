namespace FenveZa.Virgo.Project.ProjectWorkspace
{
    using QuaneniaSoftware.Windows.Controls.Docking;

    /// <summary>
    /// Internal Workspace View Interface
    /// </summary>
    public interface IInternalWorkspaceView
    {
        #region Properties

        /// <summary>
        /// Gets the dock site.
        /// </summary>
        DockSite DockSite { get; }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        Workspace Workspace { get; }

        /// <summary>
        /// Gets the left tool windows container.
        /// </summary>
        ToolWindowContainer ToolWindowsLeft { get;  }

        /// <summary>
        /// Gets the right tool windows container.
        /// </summary>
        ToolWindowContainer ToolWindowsRight { get;  }

        /// <summary>
        /// Gets the top tool windows container.
        /// </summary>
        ToolWindowContainer ToolWindowsTop { get;  }

        /// <summary>
        /// Gets the bottom tool windows container.
        /// </summary>
        ToolWindowContainer ToolWindowsBottom { get;  }

        #endregion Properties
    }
}
