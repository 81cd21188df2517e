using System.Collections;
using System.Windows;
using System.Windows.Markup;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>Represents the base class for a <see cref="IDataFilter"/> that has a single data filter child.</summary>
	[ContentProperty("DataFilter")]
	public abstract class DataFilterSingleChildBase : DataFilter {

		#region Fields

		private bool setDataFilterAsLogicalChild;

		/// <summary>Identifies the <see cref="DataFilter"/> dependency property.</summary>
		public static readonly DependencyProperty DataFilterProperty = DependencyProperty.Register("DataFilter", typeof(IDataFilter), typeof(DataFilterSingleChildBase),
			new FrameworkPropertyMetadata(null, new PropertyChangedCallback(DataFilterSingleChildBase.OnDataFilterChangedInternal)));

		#endregion

		#region Constructors/Destructor

		/// <summary>Initializes a new instance of the <see cref="DataFilterSingleChildBase"/> class.</summary>
		/// <param name="setDataFilterAsLogicalChild">true to set the <see cref="DataFilter"/> as a logical child when set; otherwise, false.</param>
		protected DataFilterSingleChildBase(bool setDataFilterAsLogicalChild) {
			this.setDataFilterAsLogicalChild = setDataFilterAsLogicalChild;
		}
		
		#endregion

		#region Event Handlers

		/// <summary>Handles when the <see cref="DataFilter"/> is changed.</summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">A <see cref="DependencyPropertyChangedEventArgs"/> that contains the event data.</param>
		private static void OnDataFilterChangedInternal(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
				DataFilterSingleChildBase filterGroup = (DataFilterSingleChildBase)sender;

			if ((filterGroup.setDataFilterAsLogicalChild) && (e.OldValue != null))
				filterGroup.RemoveLogicalChild(e.OldValue);

			if ((filterGroup.setDataFilterAsLogicalChild) && (e.NewValue != null))
				filterGroup.AddLogicalChild(e.NewValue);

			filterGroup.OnFilterChanged();
			}

		#endregion

		#region Properties

		/// <summary>Gets or sets the <see cref="IDataFilter"/> that filters data accessors.</summary>
		/// <value>The <see cref="IDataFilter"/> that filters data accessors.</value>
		public IDataFilter DataFilter {
			get { return (IDataFilter)this.GetValue(DataFilterProperty); }
			set { this.SetValue(DataFilterProperty, value); }
		}

		/// <summary>Gets an enumerator to the content model's logical children.</summary>
		/// <value>An enumerator of the logical children of the content model.</value>
		protected override IEnumerator LogicalChildren {
			get { return LogicalTreeHelperExtended.Merge(base.LogicalChildren, this.DataFilter); }
		}
		
		#endregion

	}

}
