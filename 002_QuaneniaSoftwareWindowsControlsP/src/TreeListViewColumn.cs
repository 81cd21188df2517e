using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid {
	/// <summary>
	/// Represents a column of a <see cref="TreeListView"/>: its header, how its cells are shown, and its width.
	/// </summary>
	/// <remarks>
	/// Every change of a dependency property, and of <see cref="DisplayMemberBinding"/>, raises <see cref="PropertyChanged"/>
	/// with the property's name; the owning <see cref="TreeListViewColumnCollection"/> passes it on to the tree list view
	/// and its row presenters.
	/// </remarks>
	public class TreeListViewColumn : DependencyObject, INotifyPropertyChanged {

		/// <summary>Identifies the <see cref="CellContainerStyle"/> dependency property.</summary>
		public static readonly DependencyProperty CellContainerStyleProperty = DependencyProperty.Register("CellContainerStyle", typeof(Style), typeof(TreeListViewColumn), new PropertyMetadata(null));

		/// <summary>Identifies the <see cref="CellContentType"/> dependency property.</summary>
		public static readonly DependencyProperty CellContentTypeProperty = DependencyProperty.Register("CellContentType", typeof(CellContentType), typeof(TreeListViewColumn), new PropertyMetadata(CellContentType.Auto));

		/// <summary>Identifies the <see cref="CellTemplate"/> dependency property.</summary>
		public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(TreeListViewColumn), new PropertyMetadata(null));

		/// <summary>Identifies the <see cref="CellTemplateSelector"/> dependency property.</summary>
		public static readonly DependencyProperty CellTemplateSelectorProperty = DependencyProperty.Register("CellTemplateSelector", typeof(DataTemplateSelector), typeof(TreeListViewColumn), new PropertyMetadata(null));

		/// <summary>Identifies the <see cref="Header"/> dependency property.</summary>
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(TreeListViewColumn), new PropertyMetadata(null));

		/// <summary>Identifies the <see cref="HeaderContainerStyle"/> dependency property.</summary>
		public static readonly DependencyProperty HeaderContainerStyleProperty = DependencyProperty.Register("HeaderContainerStyle", typeof(Style), typeof(TreeListViewColumn), new PropertyMetadata(null));

		/// <summary>Identifies the <see cref="HeaderTemplate"/> dependency property.</summary>
		public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(TreeListViewColumn), new PropertyMetadata(null));

		/// <summary>Identifies the <see cref="HeaderTemplateSelector"/> dependency property.</summary>
		public static readonly DependencyProperty HeaderTemplateSelectorProperty = DependencyProperty.Register("HeaderTemplateSelector", typeof(DataTemplateSelector), typeof(TreeListViewColumn), new PropertyMetadata(null));

		/// <summary>Identifies the <see cref="IsResizable"/> dependency property.</summary>
		public static readonly DependencyProperty IsResizableProperty = DependencyProperty.Register("IsResizable", typeof(bool), typeof(TreeListViewColumn), new PropertyMetadata(true));

		/// <summary>Identifies the <see cref="MaxWidth"/> dependency property (the one of <see cref="ColumnDefinition"/>).</summary>
		public static readonly DependencyProperty MaxWidthProperty = ColumnDefinition.MaxWidthProperty.AddOwner(typeof(TreeListViewColumn));

		/// <summary>Identifies the <see cref="MinWidth"/> dependency property (the one of <see cref="ColumnDefinition"/>).</summary>
		public static readonly DependencyProperty MinWidthProperty = ColumnDefinition.MinWidthProperty.AddOwner(typeof(TreeListViewColumn));

		/// <summary>Identifies the <see cref="Width"/> dependency property (the one of <see cref="ColumnDefinition"/>, which the splitter restores on cancel).</summary>
		public static readonly DependencyProperty WidthProperty = ColumnDefinition.WidthProperty.AddOwner(typeof(TreeListViewColumn), new PropertyMetadata(new GridLength(1d, GridUnitType.Star)));

		private BindingBase displayMemberBinding;
		private int index = -1;

		/// <summary>Occurs when a property value changes.</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Returns whether a change of the property named <paramref name="propertyName"/> needs the cells and headers to be shown again.</summary>
		public static bool AffectsDisplay(string propertyName) {
			return AffectsChildren(propertyName) || (propertyName == "CellContainerStyle");
		}

		/// <summary>Returns whether a change of the property named <paramref name="propertyName"/> needs the cells and headers to be created again.</summary>
		public static bool AffectsChildren(string propertyName) {
			switch (propertyName) {
				case "CellContentType":
				case "CellTemplate":
				case "CellTemplateSelector":
				case "DisplayMemberBinding":
				case "Header":
				case "HeaderContainerStyle":
				case "HeaderTemplate":
				case "HeaderTemplateSelector":
				case "IsResizable":
					return true;
				default:
					return false;
			}
		}

		/// <summary>Returns whether a change of the property named <paramref name="propertyName"/> changes the column widths.</summary>
		public bool AffectsColumnWidths(string propertyName) {
			return (propertyName == "Width") || (propertyName == "MinWidth") || (propertyName == "MaxWidth");
		}

		/// <summary>Returns whether a change of the property named <paramref name="propertyName"/> needs the rows to be measured again.</summary>
		public bool AffectsMeasure(string propertyName) {
			return this.AffectsColumnWidths(propertyName);
		}

		/// <summary>Unbinds the column from the collection it was in.</summary>
		internal void ClearParentGrid() {
			this.index = -1;
		}

		/// <summary>Raises <see cref="PropertyChanged"/> for every dependency property change.</summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			this.OnPropertyChanged(e.Property.Name);
		}

		/// <summary>Raises the <see cref="PropertyChanged"/> event.</summary>
		protected virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>Gets or sets the minimum width the column was arranged with.</summary>
		internal double ArrangeMinWidth { get; set; }

		/// <summary>Gets or sets the offset of the column from the left of the row.</summary>
		internal double ArrangeOffset { get; set; }

		/// <summary>Gets or sets the width the column is arranged with.</summary>
		internal double ArrangeWidth { get; set; }

		/// <summary>Gets or sets the style of the cells.</summary>
		public Style CellContainerStyle {
			get { return (Style)this.GetValue(CellContainerStyleProperty); }
			set { this.SetValue(CellContainerStyleProperty, value); }
		}

		/// <summary>Gets or sets what the cells show.</summary>
		public CellContentType CellContentType {
			get { return (CellContentType)this.GetValue(CellContentTypeProperty); }
			set { this.SetValue(CellContentTypeProperty, value); }
		}

		/// <summary>Gets or sets the template of the cells' content.</summary>
		public DataTemplate CellTemplate {
			get { return (DataTemplate)this.GetValue(CellTemplateProperty); }
			set { this.SetValue(CellTemplateProperty, value); }
		}

		/// <summary>Gets or sets the selector of the cells' content template.</summary>
		public DataTemplateSelector CellTemplateSelector {
			get { return (DataTemplateSelector)this.GetValue(CellTemplateSelectorProperty); }
			set { this.SetValue(CellTemplateSelectorProperty, value); }
		}

		/// <summary>Gets or sets the binding of the text the cells show, instead of a cell template.</summary>
		public BindingBase DisplayMemberBinding {
			get { return this.displayMemberBinding; }
			set {
				if (this.displayMemberBinding == value)
					return;
				this.displayMemberBinding = value;
				this.OnPropertyChanged("DisplayMemberBinding");
			}
		}

		/// <summary>Gets or sets the header's content.</summary>
		public object Header {
			get { return this.GetValue(HeaderProperty); }
			set { this.SetValue(HeaderProperty, value); }
		}

		/// <summary>Gets or sets the style of the header.</summary>
		public Style HeaderContainerStyle {
			get { return (Style)this.GetValue(HeaderContainerStyleProperty); }
			set { this.SetValue(HeaderContainerStyleProperty, value); }
		}

		/// <summary>Gets or sets the template of the header's content.</summary>
		public DataTemplate HeaderTemplate {
			get { return (DataTemplate)this.GetValue(HeaderTemplateProperty); }
			set { this.SetValue(HeaderTemplateProperty, value); }
		}

		/// <summary>Gets or sets the selector of the header's content template.</summary>
		public DataTemplateSelector HeaderTemplateSelector {
			get { return (DataTemplateSelector)this.GetValue(HeaderTemplateSelectorProperty); }
			set { this.SetValue(HeaderTemplateSelectorProperty, value); }
		}

		/// <summary>Gets the index of the column in its collection, or -1 when it is in none.</summary>
		public int Index {
			get { return this.index; }
			internal set { this.index = value; }
		}

		/// <summary>Gets or sets whether <see cref="ArrangeWidth"/> was fixed by a minimum or maximum width.</summary>
		internal bool IsArrangeWidthSet { get; set; }

		/// <summary>Gets or sets whether <see cref="MeasureAvailableWidth"/> was worked out.</summary>
		internal bool IsMeasureAvailableWidthSet { get; set; }

		/// <summary>Gets or sets whether the column can be resized with a splitter.</summary>
		public bool IsResizable {
			get { return (bool)this.GetValue(IsResizableProperty); }
			set { this.SetValue(IsResizableProperty, value); }
		}

		/// <summary>Gets or sets the maximum width.</summary>
		[TypeConverter(typeof(LengthConverter))]
		public double MaxWidth {
			get { return (double)this.GetValue(MaxWidthProperty); }
			set { this.SetValue(MaxWidthProperty, value); }
		}

		/// <summary>Gets or sets the width the cells of the column are measured with.</summary>
		internal double MeasureAvailableWidth { get; set; }

		/// <summary>Gets or sets the minimum width.</summary>
		[TypeConverter(typeof(LengthConverter))]
		public double MinWidth {
			get { return (double)this.GetValue(MinWidthProperty); }
			set { this.SetValue(MinWidthProperty, value); }
		}

		/// <summary>Gets or sets the width: pixels, a star share of the width left, or auto.</summary>
		public GridLength Width {
			get { return (GridLength)this.GetValue(WidthProperty); }
			set { this.SetValue(WidthProperty, value); }
		}
	}
}
