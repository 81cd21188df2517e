using System;
using System.ComponentModel;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {

	/// <summary>
	/// A base class for the items a <see cref="PropertyGrid"/> shows: it raises <see cref="PropertyChanged"/> and passes the
	/// grid's routed events to whoever listens to <see cref="Notify"/>.
	/// </summary>
	public abstract class DataAccessorBase : IDataAccessor, IDataAccessorNotifier, IDisposable {

		/// <summary>Occurs when a property value changes.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Occurs when the item raises one of the property grid's routed events.</summary>
		public event RoutedEventHandler Notify;

		/// <summary>Gets the description of the item.</summary>
		public abstract string Description { get; }

		/// <summary>Gets the name shown for the item.</summary>
		public abstract string DisplayName { get; }

		/// <summary>Gets where the item is sorted among its siblings.</summary>
		public abstract PropertyGridSortImportance SortImportance { get; }

		/// <summary>Releases the resources (change notifications) the item holds.</summary>
		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Releases the resources the item holds.</summary>
		/// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
		protected virtual void Dispose(bool disposing) {
		}

		/// <summary>Raises the <see cref="Notify"/> event with <paramref name="e"/>.</summary>
		protected virtual void OnNotify(RoutedEventArgs e) {
			RoutedEventHandler handler = this.Notify;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>Raises the <see cref="PropertyChanged"/> event for <paramref name="propertyName"/>.</summary>
		protected virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
