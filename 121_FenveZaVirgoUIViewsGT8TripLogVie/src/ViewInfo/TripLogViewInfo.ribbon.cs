using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.ViewInfo
{
	/// <summary>
	/// An class to represent the Trip Log View.
	/// </summary>
	public partial class TripLogViewInfo : IProjectRibbonView
	{
		/// <summary>
		/// Gets the category.
		/// </summary>
		public string Category
		{
			// Places the view under the Diagnostics ribbon category.
			get { return "Root.Diagnostics"; }
		}

		/// <summary>
		/// Gets the category index.
		/// </summary>
		public int CategoryIndex
		{
			// Orders the view within its category; a lower index presumably sorts earlier.
			get { return 20; }
		}

		/// <summary>
		/// Gets the tool tip
		/// </summary>
		object IViewInfo.ToolTip
		{
			get
			{
				// Explicit interface members forward to the base class values, so IViewInfo
				// callers see the same tooltip and image.
				return ToolTip;
			}
		}

		/// <summary>
		/// Gets the image uri.
		/// </summary>
		System.Uri IViewInfo.ImageUri
		{
			get
			{
				return ImageUri;
			}
		}
	}
}
