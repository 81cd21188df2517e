// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Collections.Generic;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows {

	/// <summary>
	/// A collection whose items are made logical children (and, when asked, visual children) of its parent.
	/// </summary>
	public class LogicalChildrenCollection<T> : DeferrableObservableCollection<T> {

		private readonly ILogicalParent parent;
		private readonly bool isVisualParent;

		public LogicalChildrenCollection(ILogicalParent parent) : this(parent, false) { }

		public LogicalChildrenCollection(ILogicalParent parent, bool isVisualParent) {
			this.parent = parent;
			this.isVisualParent = isVisualParent;
		}

		public ILogicalParent Parent {
			get { return this.parent; }
		}

		protected override void ClearItems() {
			List<T> oldItems = new List<T>(this);
			base.ClearItems();
			foreach (T item in oldItems)
				this.Detach(item);
		}

		protected override void InsertItem(int index, T item) {
			base.InsertItem(index, item);
			this.Attach(item);
		}

		protected override void RemoveItem(int index) {
			T item = this[index];
			base.RemoveItem(index);
			this.Detach(item);
		}

		protected override void SetItem(int index, T item) {
			T oldItem = this[index];
			base.SetItem(index, item);
			this.Detach(oldItem);
			this.Attach(item);
		}

		private void Attach(T item) {
			if ((this.parent == null) || (item == null))
				return;
			this.parent.AddLogicalChild(item);
			IVisualParent visualParent = this.parent as IVisualParent;
			Visual visual = item as Visual;
			if ((this.isVisualParent) && (visualParent != null) && (visual != null))
				visualParent.AddVisualChild(visual);
		}

		private void Detach(T item) {
			if ((this.parent == null) || (item == null))
				return;
			IVisualParent visualParent = this.parent as IVisualParent;
			Visual visual = item as Visual;
			if ((this.isVisualParent) && (visualParent != null) && (visual != null))
				visualParent.RemoveVisualChild(visual);
			this.parent.RemoveLogicalChild(item);
		}
	}
}
