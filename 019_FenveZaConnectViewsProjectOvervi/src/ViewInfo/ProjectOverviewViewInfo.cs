/*
 * Registers the project overview view with the shell through MEF, exporting this one class under
 * three contracts so the same description serves as a view, a project activity view and a
 * workspace entry. The constructor sets the icon, title and tool tip, and the fixed getters tell
 * the shell that it opens only once, is not started automatically and is built by the provider
 * named in ProviderName.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Connect.Views.ProjectOverview.ViewModels;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using MEF = System.ComponentModel.Composition;
using System.Windows.Controls;

namespace FenveZa.Connect.Views.ProjectOverview.ViewInfo
{
	/// <summary>
	/// The "Project Overview" view description and registration
	/// </summary>
	[MEF.Export(typeof(IViewInfo))]
	[MEF.Export(typeof(IProjectActivityView))]
	[MEF.Export(typeof(IProjectWorkspaceViewInfo))]
	public class ProjectOverviewViewInfo : VisualStructure, IProjectWorkspaceViewInfo
	{
		#region Constructors

		protected ProjectOverviewViewInfo()
		{
			this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/OpenProjectOverviewCommand.png");
			this.Text = Strings.SR.ProjectOverview_Title;
			// Description is a getter that returns the localized description string, so the tool
			// tip shows the same text as the description.
			this.ToolTip = this.Description;
		}

		#endregion

		#region IViewInfo Members

		public bool AllowMultipleOpen
		{
			get { return false; }
		}
		public string Description
		{
			get { return Strings.SR.ProjectOverview_Description; }
		}
		public string ProviderName
		{
			get { return "MEFViewProvider"; }
		}
		public ViewStartup StartupOption
		{
			get { return ViewStartup.DoNotAutoStart; }
		}
		public string ViewId
		{
			get { return "Connect.Views.ProjectOverview"; }
		}

		#endregion
		#region IProjectWorkspaceViewInfo Members

		public string DisabledText { get; set; }

		#endregion
		
		#region IVisualSedmentResult Members

		public string Category
		{
			get { return "Root"; }
		}
		public int CategoryIndex
		{
			get { return 100; }
		}

		#endregion
	}
}
