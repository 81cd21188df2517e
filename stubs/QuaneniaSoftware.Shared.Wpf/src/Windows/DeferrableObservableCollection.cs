// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace QuaneniaSoftware.Windows {

	/// <summary>
	/// An observable collection whose change notifications can be deferred: between <see cref="BeginUpdate"/> and the
	/// matching <see cref="EndUpdate"/> no <see cref="ObservableCollection{T}.CollectionChanged"/> is raised, and one
	/// reset notification is raised at the end when anything changed.
	/// </summary>
	public class DeferrableObservableCollection<T> : ObservableCollection<T> {

		private int updateCount;
		private bool isChangePending;

		public DeferrableObservableCollection() { }

		/// <summary>Starts deferring change notifications; calls nest.</summary>
		public void BeginUpdate() {
			this.updateCount++;
		}

		/// <summary>Ends one <see cref="BeginUpdate"/>; the last one raises a reset notification when anything changed.</summary>
		public void EndUpdate() {
			if (this.updateCount == 0)
				return;
			this.updateCount--;
			if ((this.updateCount == 0) && this.isChangePending) {
				this.isChangePending = false;
				this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		/// <summary>Raises a reset notification, so that listeners take the whole collection again.</summary>
		public void Reset() {
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			if (this.updateCount > 0) {
				this.isChangePending = true;
				return;
			}
			base.OnCollectionChanged(e);
		}

		public T[] ToArray() {
			T[] array = new T[this.Count];
			this.CopyTo(array, 0);
			return array;
		}
	}
}
