using System.ComponentModel.Composition;

using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewInfo
{
		/// <summary>
	/// An class to represent the Trip Log View.
	/// </summary>
	[Export(typeof(IViewInfo))]
	[Export(typeof(IDeviceViewInfo))]
	[Export(typeof(IProjectActivityView))]
	[Export(typeof(IProjectRibbonView))]
	[Export(typeof(IProjectTreeView))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class TripLogViewInfo : VisualStructure, IDeviceViewInfo, IProjectActivityView, IProjectTreeView
	{
		/// <summary>
		/// The text to display when the view is disabled.
		/// </summary>
		private string _disabledText;

		/// <summary>
		/// Initialises a new instance of the <see cref="TripLogViewInfo"/> class.
		/// </summary>
		public TripLogViewInfo()
		{
			// The icon is an assembly-relative pack URI, so the image must stay in LocalResources
			// inside this assembly.
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/LocalResources/TripList.png");

			Text = SR.Drive;
			ToolTip = SR.TriplogViewToolTip;

			// The view info is its own data object, so bindings on the structure read these
			// properties directly.
			DataObject = this;
		}
	}
}
