using System.ComponentModel;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents a base class for the items that are declared for a <see cref="PropertyGrid"/> (in its
	/// <see cref="PropertyGrid.Properties"/>) and shown as its data accessors.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class PropertyGridItem : FrameworkElement, IDataAccessor {

		/// <summary>Identifies the <see cref="Description"/> dependency property.</summary>
		public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(PropertyGridItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnDescriptionChanged)
		));

		/// <summary>Identifies the <see cref="DisplayName"/> dependency property.</summary>
		public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(PropertyGridItem), new FrameworkPropertyMetadata(
			null, new PropertyChangedCallback(OnDisplayNameChanged)
		));

		/// <summary>Identifies the <see cref="SortImportance"/> dependency property.</summary>
		public static readonly DependencyProperty SortImportanceProperty = DependencyProperty.Register("SortImportance", typeof(PropertyGridSortImportance), typeof(PropertyGridItem), new FrameworkPropertyMetadata(
			PropertyGridSortImportance.Properties, new PropertyChangedCallback(OnSortImportanceChanged)
		));

		/// <summary>Occurs when a property value changes.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		private static void OnDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((PropertyGridItem)d).OnPropertyChanged("Description");
		}

		private static void OnDisplayNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((PropertyGridItem)d).OnPropertyChanged("DisplayName");
		}

		private static void OnSortImportanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((PropertyGridItem)d).OnPropertyChanged("SortImportance");
		}

		/// <summary>Raises the <see cref="PropertyChanged"/> event for <paramref name="propertyName"/>.</summary>
		protected virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>Gets or sets the description of the item.</summary>
		public string Description {
			get { return (string)this.GetValue(DescriptionProperty); }
			set { this.SetValue(DescriptionProperty, value); }
		}

		/// <summary>Gets or sets the name shown for the item.</summary>
		public string DisplayName {
			get { return (string)this.GetValue(DisplayNameProperty); }
			set { this.SetValue(DisplayNameProperty, value); }
		}

		/// <summary>Gets or sets where the item is sorted among its siblings.</summary>
		public PropertyGridSortImportance SortImportance {
			get { return (PropertyGridSortImportance)this.GetValue(SortImportanceProperty); }
			set { this.SetValue(SortImportanceProperty, value); }
		}
	}
}
