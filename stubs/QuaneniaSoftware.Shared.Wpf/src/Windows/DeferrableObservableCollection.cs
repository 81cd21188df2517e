// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System.Collections.ObjectModel;

namespace QuaneniaSoftware.Windows {

	/// <summary>An observable collection.</summary>
	public class DeferrableObservableCollection<T> : ObservableCollection<T> {

		public DeferrableObservableCollection() { }

		public T[] ToArray() {
			T[] array = new T[this.Count];
			this.CopyTo(array, 0);
			return array;
		}
	}
}
