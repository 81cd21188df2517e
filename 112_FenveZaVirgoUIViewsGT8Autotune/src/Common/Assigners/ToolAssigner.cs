namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Common.Assigners
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Core;
    using Services.UI.Views;

    /// <summary>
    /// Provides a simplified view of the various tool options available in this tool.
    /// </summary>
    internal class ToolAssigner
    {
        /// <summary>
        /// The view manager: the project activity's, which has gathered the project views (an unnamed import makes a
        /// new view manager that has gathered none).
        /// </summary>
        [Import("Virgo.Activity.Project.ViewManager")]
        private IViewManager _viewManager;

        /// <summary>
        /// The associated object.
        /// </summary>
        private readonly object _associatedObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolAssigner"/> class.
        /// </summary>
        /// <param name="associatedObject">The associated object (used for scoping view instance).</param>
        public ToolAssigner(object associatedObject)
        {
            // Must run before PopulateTools, which depends on the imported view manager.
            IoC.SatisfyImports(this);

            // Assigned before PopulateTools because GetTool passes it into each
            // ViewInfoAndCommand.
            this._associatedObject = associatedObject;

            PopulateTools();
        }

        /// <summary>
        /// Gets the trip log tool.
        /// </summary>
        /// <value>
        /// The trip log tool.
        /// </value>
        public ViewInfoAndCommand TripLogTool { get; private set; }

        /// <summary>
        /// Gets the motor setup tool.
        /// </summary>
        /// <value>
        /// The motor setup tool.
        /// </value>
        public ViewInfoAndCommand MotorSetupTool { get; private set; }

        /// <summary>
        /// Populates the tools.
        /// </summary>
        private void PopulateTools()
        {
            // Without a view manager, both tools remain null.
            if (this._viewManager == null)
            {
                return;
            }

            var tools = this._viewManager.GetViewInfos<IViewInfo>();

            // Each tool is null when no view with exactly that id is registered.
            this.TripLogTool = GetTool(tools, "Virgo.UI.Views.GT8.TripLogView");

            this.MotorSetupTool = GetTool(tools, "Virgo.UI.Views.GT8.MotorSetup");
        }

        /// <summary>
        /// Gets the tool.
        /// </summary>
        /// <param name="toolsList">The tools list.</param>
        /// <param name="viewId">The view id.</param>
        /// <returns>The view info and command.</returns>
        private ViewInfoAndCommand GetTool(IEnumerable<IViewInfo> toolsList, string viewId)
        {
            // string.Equals here is an ordinal, case-sensitive match. When ids repeat, the first
            // match in the list wins.
            var tool = toolsList.FirstOrDefault(t => t.ViewId.Equals(viewId));

            return tool != null ? new ViewInfoAndCommand(tool, this._associatedObject) : null;
        }
    }
}
