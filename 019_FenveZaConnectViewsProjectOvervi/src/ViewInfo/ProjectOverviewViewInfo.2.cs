#region Using Directives
using System;
using System.ComponentModel.Composition;

using FenveZa.ActivityShell.UI;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.Strings;
#endregion

namespace FenveZa.Connect.Views.ProjectOverview.ViewInfo
{
    /// <summary>
    /// View info for the ProjectOverview.
    /// </summary>
    [Export(typeof(IViewInfo))]
    [Export(typeof(IProjectActivityView))]
    [Export(typeof(IProjectWorkspaceViewInfo))]
    public class ProjectOverviewViewInfo : VisualStructure, IProjectWorkspaceViewInfo
    {
        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="ProjectOverviewViewInfo"/> class.
        /// </summary>
        protected ProjectOverviewViewInfo()
            : base()
        {
            // Resolved relative to this assembly, so the image must be built into it as a
            // resource.
            ImageUri = Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Images/OpenProjectOverviewCommand.png");
            Text = SR.ProjectOverview_Title;
            // Reads Description, which is a plain resource lookup and safe to call during
            // construction.
            ToolTip = Description;
        }
        #endregion

        #region Public Events
        #endregion

        #region Public Fields
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether multiple views of the same model are allowed.
        /// </summary>
        public bool AllowMultipleOpen
        {
            get
            {
                // False means a second request activates the open view instead of opening another.
                return false;
            }
        }

        /// <summary>
        /// Gets the view description.
        /// </summary>
        public string Description
        {
            get
            {
                return SR.ProjectOverview_Description;
            }
        }

        /// <summary>
        /// Gets the name of the view provider.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return "MEFViewProvider";
            }
        }

        /// <summary>
        /// Gets the view startup option.
        /// </summary>
        public ViewStartup StartupOption
        {
            get
            {
                return ViewStartup.OnDemand;
            }
        }

        /// <summary>
        /// Gets the view identifier.
        /// </summary>
        public string ViewId
        {
            get
            {
                // Must match the MEF export contract name on the view model, or the view cannot be
                // created.
                return "Connect.Views.ProjectOverview";
            }
        }

        /// <summary>
        /// Gets initial text to use if the command is disabled.
        /// </summary>
        public string DisabledText { get; set; }

		#region Category
		/// <summary>
		/// Gets the view category.
		/// </summary>
		public string Category
		{
			get
			{
				return "Root";
			}
		}
		/// <summary>
		/// Gets the view category index.
		/// </summary>
		public int CategoryIndex
		{
			get
			{
				// Position within the Root category.
				return 100;
			}
		}
		#endregion

        #endregion

        #region Public Methods
        #endregion

        #region Private Fields
        #endregion

        #region Private Properties
        #endregion

        #region Private Methods
        #endregion

        #region Internal Members
        #region Internal Fields
        #endregion

        #region Internal Properties
        #endregion

        #region Internal Methods
        #endregion

        #region IViewInfo Members

        object IViewInfo.ToolTip
        {
            get
            {
                return ToolTip;
            }
        }

        Uri IViewInfo.ImageUri
        {
            get
            {
                return ImageUri;
            }
        }
        #endregion
        #endregion

        #region Protected Members
        #region Protected Methods
        #endregion
        #endregion
    }
}
