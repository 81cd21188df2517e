using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>
	/// Represents a filter that determines which items should be displayed.
	/// </summary>
	public abstract class DataFilter : FrameworkElement, IDataFilter, ILogicalParent {

		/// <summary>
		/// Identifies the <see cref="FilterChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent FilterChangedEvent;

		/// <summary>
		/// Performs the filtering operation on the specified data accessor.
		/// </summary>
		/// <param name="dataAccessor">The data accessor to check.</param>
		/// <returns>
		/// A <see cref="Boolean"/> that indicates whether the data accessor should be displayed.
		/// </returns>
		public abstract bool Filter(IDataAccessor dataAccessor);

		/// <summary>
		/// Occurs when a <see cref="DataFilter"/> has changed and it should be reapplied.
		/// </summary>
		[Description("Occurs when a DataFilter has changed and it should be reapplied.")]
		public event EventHandler<RoutedEventArgs> FilterChanged {
			add { this.AddHandler(DataFilter.FilterChangedEvent, value); }
			remove { this.RemoveHandler(DataFilter.FilterChangedEvent, value); }
		}

		/// <summary>
		/// Initializes the static members of the <see cref="DataFilter"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static DataFilter() {
			FilterChangedEvent = EventManager.RegisterRoutedEvent("FilterChanged", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(DataFilter));
			FrameworkElement.IsEnabledProperty.OverrideMetadata(typeof(DataFilter), new FrameworkPropertyMetadata(Boxes.True, IsEnabled_Changed));
		}

		// ILogicalParent

		void ILogicalParent.AddLogicalChild(object child) {
			this.AddLogicalChild(child);
		}

		void ILogicalParent.RemoveLogicalChild(object child) {
			this.RemoveLogicalChild(child);
		}

		/// <summary>
		/// Gets whether the parent <see cref="DataFilter"/> is filter changed event suppressed.
		/// </summary>
		/// <value>
		/// <c>true</c> if the parent <see cref="DataFilter"/> is filter changed event suppressed; otherwise, <c>false</c>.
		/// </value>
		private bool IsParentFilterChangedEventSuppressed {
			get {
				DataFilter dataFilter = this.Parent as DataFilter;
				if (dataFilter != null)
					return dataFilter.IsFilterChangedEventSuppressed;
				return false;
			}
		}

		/// <summary>
		/// Called when <see cref="P:FrameworkElement.IsEnabled"/> is changed.
		/// </summary>
		private static void IsEnabled_Changed(DependencyObject target, DependencyPropertyChangedEventArgs e) {
			DataFilter dataFilter = (DataFilter)target;

			// Raise the FilterChanged event if this wasn't suppressed
			if (!dataFilter.IsParentFilterChangedEventSuppressed)
				dataFilter.OnFilterChanged(true);
		}

		/// <summary>
		/// Gets whether <see cref="E:DataFilter.FilterChanged"/> events are suppressed.
		/// </summary>
		/// <value>
		/// <c>true</c> if <see cref="E:DataFilter.FilterChanged"/> events are suppressed; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool IsFilterChangedEventSuppressed {
			get {
				if (!this.IsEnabled)
					return true;
				return this.IsParentFilterChangedEventSuppressed;
			}
		}

		/// <summary>
		/// Called when a filter change event has occurred.
		/// </summary>
		protected void OnFilterChanged() {
			this.OnFilterChanged(false);
		}

		/// <summary>
		/// Called when a filter change event has occurred.
		/// </summary>
		/// <param name="force">A value to force sending this event, ignoring the fact that events are disabled.</param>
		protected virtual void OnFilterChanged(bool force) {
			if ((!this.IsFilterChangedEventSuppressed) || (force))
				this.RaiseEvent(new RoutedEventArgs(DataFilter.FilterChangedEvent, this));
		}
	}
}
