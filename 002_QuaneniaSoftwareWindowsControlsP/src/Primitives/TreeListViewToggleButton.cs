namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	#region Using Directives

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;

	#endregion

	/// <summary>
	/// Represents a stylable toggle button control used within a <see cref="TreeListView"/>.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public class TreeListViewToggleButton : ToggleButton {

		/// <summary>
		/// Identifies the <see cref="IndentationIncrementProperty"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IndentationIncrementProperty = TreeListView
			.IndentationIncrementProperty
			.AddOwner(typeof(TreeListViewToggleButton));

		/// <summary>
		/// Identifies the <see cref="IsAutoIndentationEnabledProperty"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsAutoIndentationEnabledProperty = DependencyProperty.Register(
			"IsAutoIndentationEnabled",
			typeof(bool),
			typeof(TreeListViewToggleButton),
			new FrameworkPropertyMetadata(true)
		);

		/// <summary>
		/// Static constructor.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static TreeListViewToggleButton() {
			// Override default style key
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewToggleButton), new FrameworkPropertyMetadata(typeof(TreeListViewToggleButton)));

			// Override focus
			FocusableProperty.OverrideMetadata(typeof(TreeListViewToggleButton), new FrameworkPropertyMetadata(false));

			// Override default tab behavior
			IsTabStopProperty.OverrideMetadata(typeof(TreeListViewToggleButton), new FrameworkPropertyMetadata(false));
		}

		/// <summary>
		/// Gets or sets the number of pixels by which each level of indentation increases.
		/// </summary>
		/// <value>The number of pixels by which each level of indentation increases.</value>
		public double IndentationIncrement {
			get { return (double)this.GetValue(IndentationIncrementProperty); }
			set { this.SetValue(IndentationIncrementProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether automatic indentation is enabled.
		/// </summary>
		/// <value>Whether automatic indentation is enabled.</value>
		public bool IsAutoIndentationEnabled {
			get { return (bool)this.GetValue(IsAutoIndentationEnabledProperty); }
			set { this.SetValue(IsAutoIndentationEnabledProperty, value); }
		}
	}
}
