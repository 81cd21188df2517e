// Stand-in for the vendor's docking library (QuaneniaSoftware.Docking.Wpf), which cannot be had: a document
// window is a plain tab item; closing it takes it off its dock site.
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Docking {

	/// <summary>A document shown in the workspace.</summary>
	public class DocumentWindow : TabItem {

		internal DockSite DockSite { get; set; }

		/// <summary>Raised after the window has been closed.</summary>
		public event EventHandler Closed;

		/// <summary>Closes the window.</summary>
		public void Close() {
			DockSite?.DocumentWindows.Remove(this);
			(Parent as ItemsControl)?.Items.Remove(this);
			Closed?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>A list of document windows.</summary>
	public class DocumentWindowCollection : Collection<DocumentWindow> {

		private readonly DockSite _owner;

		public DocumentWindowCollection() { }

		internal DocumentWindowCollection(DockSite owner) {
			_owner = owner;
		}

		protected override void InsertItem(int index, DocumentWindow item) {
			if (_owner != null) {
				item.DockSite = _owner;
			}
			base.InsertItem(index, item);
		}

		public void AddRange(IEnumerable<DocumentWindow> windows) {
			foreach (var window in windows) {
				Add(window);
			}
		}
	}
}
