using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Virgo.Project.ProjectLandingView.ViewInfo
{
    /// <summary>
    /// Exported under several contracts so one instance serves as view info, project activity view
    /// and ribbon entry.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectWorkspaceViewInfo))]
    [Export(typeof(IRibbonControl))]
    public class ProjectLandingViewInfo : VisualStructure, IProjectWorkspaceViewInfo, IRibbonControl
    {
        #region Construction ...

        /// <summary>
        /// Initialises a new instance of the
        /// <see cref="ProjectLandingViewInfo"/> class.
        /// </summary>
        public ProjectLandingViewInfo()
        {
            // The icon path is relative to this assembly, so the image must stay packaged with it.
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ProjectActivityIcon.png");
        }

        #endregion Construction ...

        /// <summary>
        /// Gets whether the view supports multiple open instances.
        /// </summary>
        public bool AllowMultipleOpen { get { return false; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get { return Strings.Main.MainSubtitle; } }

        /// <summary>
        /// Gets the provider name.
        /// </summary>
        public string ProviderName { get { return "MEFViewProvider"; } }

        /// <summary>
        /// Gets the startup option.
        /// </summary>
        public ViewStartup StartupOption { get { return ViewStartup.UnsavedDocument; } }

        /// <summary>
        /// Gets the view id.
        /// </summary>
        public string ViewId { get { return "Virgo.UI.Views.ProjectWorkspace.Landing"; } }

        /// <summary>
        /// gets or sets the disabled text.
        /// </summary>
        public string DisabledText { get; set; }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// Gets or sets the command parameter.
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// Gets or sets the margin.
        /// </summary>
        public Margin Margin { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets the category index.
        /// </summary>
        public int CategoryIndex { get { return 100; } }

        /// <summary>
        /// Gets the category.
        /// </summary>
        public string Category { get { return "Root"; } }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        object IViewInfo.ToolTip
        {
            // The explicit interface members all forward to the base class, so every interface
            // sees the same tooltip and image.
            get { return base.ToolTip; }
        }

        /// <summary>
        /// Gets the image uri.
        /// </summary>
        Uri IViewInfo.ImageUri
        {
            get { return base.ImageUri; }
        }

        /// <summary>
        /// Gets the image uri.
        /// </summary>
        Uri IRibbonControl.ImageUri
        {
            get { return base.ImageUri; }
            set { base.ImageUri = value; }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        object IRibbonItem.ToolTip
        {
            get { return base.ToolTip; }
            set { base.ToolTip = value; }
        }
    }
}
