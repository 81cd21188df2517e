using System.Windows.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Automation.Peers {

	/// <summary>Exposes a <see cref="TreeListViewSplitter"/> to UI automation.</summary>
	public class TreeListViewSplitterAutomationPeer : ThumbAutomationPeer {

		/// <summary>Initializes a new instance of the <see cref="TreeListViewSplitterAutomationPeer"/> class.</summary>
		/// <param name="owner">The <see cref="TreeListViewSplitter"/> the peer is for.</param>
		public TreeListViewSplitterAutomationPeer(TreeListViewSplitter owner) : base(owner) { }
	}
}
