// Stand-in for the vendor's docking library (QuaneniaSoftware.Docking.Wpf), which cannot be had: the dock
// site is a plain dock panel holding the workspace (documents shown as tabs) and the tool window containers.
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Docking {

	/// <summary>The root of a docking layout: the tool window containers round the workspace.</summary>
	public class DockSite : DockPanel {

		/// <summary>The document windows open in the workspace.</summary>
		public DocumentWindowCollection DocumentWindows { get; }

		public DockSite() {
			DocumentWindows = new DocumentWindowCollection(this);
		}

		/// <summary>Cascades the documents; the stand-in keeps them as tabs.</summary>
		public void CascadeDocuments() { }

		/// <summary>Tiles the documents side by side; the stand-in keeps them as tabs.</summary>
		public void TileDocumentsHorizontally() { }

		/// <summary>Tiles the documents one above the other; the stand-in keeps them as tabs.</summary>
		public void TileDocumentsVertically() { }

		/// <summary>Sets up a window made to float a docking window; the stand-in floats none.</summary>
		protected virtual void InitializeFloatingWindow(Window window) { }
	}
}
