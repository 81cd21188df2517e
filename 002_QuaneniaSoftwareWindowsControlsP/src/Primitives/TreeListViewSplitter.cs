namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	#region Using Directives

	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Automation.Peers;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using QuaneniaSoftware.Windows.Controls.PropertyGrid.Automation.Peers;

	#endregion

	/// <summary>
	/// Represents a splitter that resizes the columns of a <see cref="TreeListView"/>.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	[StyleTypedProperty(Property = "PreviewStyle", StyleTargetType = typeof(Control))]
	public class TreeListViewSplitter: Thumb {

		// Define the BackgroundHeader dependency property
		/// <summary>Identifies the <see cref="TreeListViewSplitter.BackgroundHeader"/> dependency property.</summary>
		public static readonly DependencyProperty BackgroundHeaderProperty = DependencyProperty.Register(
			"BackgroundHeader",
			typeof(Brush),
			typeof(TreeListViewSplitter),
			new FrameworkPropertyMetadata(null)
		);

		// Define the BackgroundNormal dependency property
		/// <summary>Identifies the <see cref="TreeListViewSplitter.BackgroundNormal"/> dependency property.</summary>
		public static readonly DependencyProperty BackgroundNormalProperty = DependencyProperty.Register(
			"BackgroundNormal",
			typeof(Brush),
			typeof(TreeListViewSplitter),
			new FrameworkPropertyMetadata(null)
		);

		// Define the IsInHeader dependency property
		/// <summary>Identifies the <see cref="TreeListViewSplitter.IsInHeader"/> dependency property.</summary>
		public static readonly DependencyProperty IsInHeaderProperty = DependencyProperty.Register(
			"IsInHeader",
			typeof(bool),
			typeof(TreeListViewSplitter),
			new FrameworkPropertyMetadata(false)
		);

		// Define the PreviewStyle dependency property
		/// <summary>Identifies the <see cref="TreeListViewSplitter.PreviewStyle"/> dependency property.</summary>
		public static readonly DependencyProperty PreviewStyleProperty = DependencyProperty.Register(
			"PreviewStyle",
			typeof(Style),
			typeof(TreeListViewSplitter),
			new FrameworkPropertyMetadata(null)
		);

		// Define the ResizeBehavior dependency property
		/// <summary>Identifies the <see cref="TreeListViewSplitter.ResizeBehavior"/> dependency property.</summary>
		public static readonly DependencyProperty ResizeBehaviorProperty = DependencyProperty.Register(
			"ResizeBehavior",
			typeof(GridResizeBehavior),
			typeof(TreeListViewSplitter),
			new FrameworkPropertyMetadata(GridResizeBehavior.CurrentAndNext)
		);

		// Define the ShowsPreview dependency property
		/// <summary>Identifies the <see cref="TreeListViewSplitter.ShowsPreview"/> dependency property.</summary>
		public static readonly DependencyProperty ShowsPreviewProperty = DependencyProperty.Register(
			"ShowsPreview",
			typeof(bool),
			typeof(TreeListViewSplitter),
			new FrameworkPropertyMetadata(false)
		);

		private ResizeData data;

		/// <summary>
		/// Static constructor.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static TreeListViewSplitter() {
			// Override default style key
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListViewSplitter), new FrameworkPropertyMetadata(typeof(TreeListViewSplitter)));

			// Override default cursor
			CursorProperty.OverrideMetadata(typeof(TreeListViewSplitter), new FrameworkPropertyMetadata(Cursors.SizeWE));

			// Override default focus
			FocusableProperty.OverrideMetadata(typeof(TreeListViewSplitter), new FrameworkPropertyMetadata(false));

			// Override default tab behavior
			IsTabStopProperty.OverrideMetadata(typeof(TreeListViewSplitter), new FrameworkPropertyMetadata(false));

			// Register class handlers
			EventManager.RegisterClassHandler(typeof(TreeListViewSplitter), Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompletedEvent));
			EventManager.RegisterClassHandler(typeof(TreeListViewSplitter), Thumb.DragDeltaEvent, new DragDeltaEventHandler(OnDragDeltaEvent));
			EventManager.RegisterClassHandler(typeof(TreeListViewSplitter), Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStartedEvent));
		}

		private void Cancel() {
			if (this.Data.ShowsPreview) {
				this.RemovePreviewAdorner();
			}
			else {
				// Restore the original widths
				this.Data.ColumnWithLowerIndex.SetValue(ColumnDefinition.WidthProperty, this.Data.WidthWithLowerIndex);
				this.Data.ColumnWithUpperIndex.SetValue(ColumnDefinition.WidthProperty, this.Data.WidthWithUpperIndex);
			}

			this.Data = null;
		}

		private void CreatePreviewAdorner() {
			if (!this.Data.ShowsPreview) return;

			AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.Data.Owner);
			if (layer == null) return;

			this.Data.Adorner = new PreviewAdorner(this, this.PreviewStyle);
			layer.Add(this.Data.Adorner);

			this.GetResizeBounds(out this.Data.MinimumRightChange, out this.Data.MaximumRightChange);
		}

		private ResizeData Data {
			get { return this.data; }
			set { this.data = value; }
		}

		private void GetResizeBounds(out double minFactor, out double maxFactor) {
			double widthWithLowerIndex = this.Data.ColumnWithLowerIndex.ArrangeWidth;
			double minimumWidthWithLowerIndex = this.Data.ColumnWithLowerIndex.MinWidth;
			double maximumWidthWithLowerIndex = this.Data.ColumnWithLowerIndex.MaxWidth;

			double widthWithUpperIndex = this.Data.ColumnWithUpperIndex.ArrangeWidth;
			double minimumWidthWithUpperIndex = this.Data.ColumnWithUpperIndex.MinWidth;
			double maximumWidthWithUpperIndex = this.Data.ColumnWithUpperIndex.MaxWidth;

			// Ensure the column holding the splitter is never narrower than the splitter
			if (this.Data.SplitterIndex == this.Data.ColumnWithLowerIndexValue) {
				minimumWidthWithLowerIndex = Math.Max(minimumWidthWithLowerIndex, this.Data.SplitterWidth);
			}
			else if (this.Data.SplitterIndex == this.Data.ColumnWithUpperIndexValue) {
				minimumWidthWithUpperIndex = Math.Max(minimumWidthWithUpperIndex, this.Data.SplitterWidth);
			}

			// Handle split mode
			if (this.Data.SplitBehavior == SplitBehavior.Split) {
				minFactor = -Math.Min(widthWithLowerIndex - minimumWidthWithLowerIndex, maximumWidthWithUpperIndex - widthWithUpperIndex);
				maxFactor = Math.Min(maximumWidthWithLowerIndex - widthWithLowerIndex, widthWithUpperIndex - minimumWidthWithUpperIndex);

				return;
			}

			// Handle lower resize mode
			if (this.Data.SplitBehavior == SplitBehavior.ResizeLower) {
				minFactor = minimumWidthWithLowerIndex - widthWithLowerIndex;
				maxFactor = maximumWidthWithLowerIndex - widthWithLowerIndex;

				return;
			}

			// Handle upper resize mode
			minFactor = widthWithUpperIndex - maximumWidthWithUpperIndex;
			maxFactor = widthWithUpperIndex - minimumWidthWithUpperIndex;
		}

		private GridResizeBehavior GetResizeBehavior() {
			GridResizeBehavior behavior = this.ResizeBehavior;

			if (behavior == GridResizeBehavior.BasedOnAlignment) {
				if (this.HorizontalAlignment == HorizontalAlignment.Left) {
					return GridResizeBehavior.PreviousAndCurrent;
				}
				else {
					if (HorizontalAlignment.Right == this.HorizontalAlignment) {
						return GridResizeBehavior.CurrentAndNext;
					}
					else {
						return GridResizeBehavior.PreviousAndNext;
					}
				}

			}
			else {
				return behavior;
			}
		}

		private void InitializeData(bool showsPreview) {
			TreeListViewRowPresenterBase owner = this.Parent as TreeListViewRowPresenterBase;

			if (owner == null) {
				owner = VisualTreeHelper.GetParent(this) as TreeListViewRowPresenterBase;
			}

			if (owner == null) {
				return;
			}

			this.Data = new ResizeData();
			this.Data.Owner = owner;
			this.Data.ShowsPreview = showsPreview;
			this.Data.GridResizeBehavior = this.GetResizeBehavior();
			this.Data.SplitterWidth = this.ActualWidth;

			if (this.IsValid()) {
				this.CreatePreviewAdorner();
			}
			else {
				this.Data = null;
			}
		}

		private void IncrementColumnWidth(double horizontalChange) {
			TreeListViewColumn columnWithLowerIndex = this.Data.ColumnWithLowerIndex;
			TreeListViewColumn columnWithUpperIndex = this.Data.ColumnWithUpperIndex;

			if (columnWithLowerIndex == null) return;
			if (columnWithUpperIndex == null) return;

			double widthWithLowerIndex = columnWithLowerIndex.ArrangeWidth;
			double widthWithUpperIndex = columnWithUpperIndex.ArrangeWidth;

			if (this.FlowDirection != this.Data.Owner.FlowDirection) {
				horizontalChange = -horizontalChange;
			}

			double minFactor, maxFactor;
			this.GetResizeBounds(out minFactor, out maxFactor);

			horizontalChange = Math.Min(Math.Max(horizontalChange, minFactor), maxFactor);

			this.SetColumnWidths(widthWithLowerIndex + horizontalChange, widthWithUpperIndex - horizontalChange);
		}

		private bool IsValid() {
			int columnSpan = (int)this.GetValue(Grid.ColumnSpanProperty);
			if (columnSpan != 1) return false;

			// Get indices for left/right cells
			int columnIndex = (int)this.GetValue(Grid.ColumnProperty);
			GridResizeBehavior behavior = this.Data.GridResizeBehavior;

			int previousCellColumnIndex;
			int currentCellColumnIndex;

			switch (behavior) {
				case GridResizeBehavior.CurrentAndNext:
					previousCellColumnIndex = columnIndex;
					currentCellColumnIndex = columnIndex + 1;
					break;
				case GridResizeBehavior.PreviousAndCurrent:
					previousCellColumnIndex = columnIndex - 1;
					currentCellColumnIndex = columnIndex;
					break;
				default:
					previousCellColumnIndex = columnIndex - 1;
					currentCellColumnIndex = columnIndex + 1;
					break;
			}

			if (previousCellColumnIndex < 0) return false;
			if (currentCellColumnIndex >= this.Data.Owner.Columns.Count) return false;

			this.Data.SplitterIndex = columnIndex;

			this.Data.ColumnWithLowerIndexValue = previousCellColumnIndex;
			this.Data.ColumnWithLowerIndex = this.Data.Owner.Columns[previousCellColumnIndex];
			this.Data.WidthWithLowerIndex = this.Data.ColumnWithLowerIndex.Width;

			this.Data.ColumnWithUpperIndexValue = currentCellColumnIndex;
			this.Data.ColumnWithUpperIndex = this.Data.Owner.Columns[currentCellColumnIndex];
			this.Data.WidthWithUpperIndex = this.Data.ColumnWithUpperIndex.Width;

			GridLength widthWithLowerIndex = this.Data.ColumnWithLowerIndex.Width;
			bool isWidthWithLowerIndexStar = widthWithLowerIndex.IsStar;
			GridLength widthWithUpperIndex = this.Data.ColumnWithUpperIndex.Width;
			bool isWidthWithUpperIndexStar = widthWithUpperIndex.IsStar;

			// Determine what is being resized
			if (isWidthWithLowerIndexStar && isWidthWithUpperIndexStar) {
				this.Data.SplitBehavior = SplitBehavior.Split;
			}
			else if (!isWidthWithLowerIndexStar) {
				this.Data.SplitBehavior = SplitBehavior.ResizeLower;
			}
			else {
				this.Data.SplitBehavior = SplitBehavior.ResizeUpper;
			}

			return true;
		}

		private static void OnDragCompletedEvent(object sender, DragCompletedEventArgs e) {
			TreeListViewSplitter thumb = (TreeListViewSplitter)sender;

			if (thumb.Data == null) return;

			// Apply the previewed change
			if (thumb.Data.ShowsPreview) {
				thumb.IncrementColumnWidth(thumb.Data.Adorner.OffsetX);
				thumb.RemovePreviewAdorner();
			}

			thumb.Data = null;
		}

		private static void OnDragDeltaEvent(object sender, DragDeltaEventArgs e) {
			TreeListViewSplitter thumb = (TreeListViewSplitter)sender;

			if (thumb.Data == null) return;

			if (!thumb.Data.ShowsPreview) {
				thumb.IncrementColumnWidth(e.HorizontalChange);
				return;
			}

			thumb.Data.Adorner.OffsetX = Math.Min(Math.Max(e.HorizontalChange, thumb.Data.MinimumRightChange), thumb.Data.MaximumRightChange);
		}

		private static void OnDragStartedEvent(object sender, DragStartedEventArgs e) {
			TreeListViewSplitter thumb = (TreeListViewSplitter)sender;
			thumb.InitializeData(thumb.ShowsPreview);
		}

		private void RemovePreviewAdorner() {
			if (this.Data == null) return;
			if (this.Data.Adorner == null) return;

			AdornerLayer layer = VisualTreeHelper.GetParent(this.Data.Adorner) as AdornerLayer;

			layer.Remove(this.Data.Adorner);
		}

		private void SetColumnWidths(double widthWithLowerIndex, double widthWithUpperIndex) {
			// Handle split mode
			if (this.Data.SplitBehavior == SplitBehavior.Split) {
				// Update the star widths of all columns
				for (int i = 0; i < this.Data.Owner.Columns.Count; i++) {
					TreeListViewColumn column = this.Data.Owner.Columns[i];
					if (i == this.Data.ColumnWithLowerIndexValue) {
						column.SetValue(TreeListViewColumn.WidthProperty, new GridLength(widthWithLowerIndex, GridUnitType.Star));
					}
					else if (i == this.Data.ColumnWithUpperIndexValue) {
						column.SetValue(TreeListViewColumn.WidthProperty, new GridLength(widthWithUpperIndex, GridUnitType.Star));
					}
					else {
						GridLength width = column.Width;
						if (width.IsStar) {
							column.SetValue(TreeListViewColumn.WidthProperty, new GridLength(column.ArrangeWidth, GridUnitType.Star));
						}
					}
				}

				return;
			}

			// Handle lower resize mode
			if (this.Data.SplitBehavior == SplitBehavior.ResizeLower) {
				this.Data.ColumnWithLowerIndex.SetValue(TreeListViewColumn.WidthProperty, new GridLength(widthWithLowerIndex));
				return;
			}

			// Handle upper resize mode
			this.Data.ColumnWithUpperIndex.SetValue(TreeListViewColumn.WidthProperty, new GridLength(widthWithUpperIndex));
		}

		/// <summary>
		/// Increments the width of the column.
		/// </summary>
		/// <param name="horizontalChange">The horizontal change.</param>
		/// <returns><c>true</c> if the width was changed; otherwise, <c>false</c>.</returns>
		internal bool TryIncrementColumnWidth(double horizontalChange) {
			if (this.Data != null) return false;

			this.InitializeData(false);

			if (this.Data == null) return false;

			if (this.FlowDirection == FlowDirection.RightToLeft) {
				horizontalChange = -horizontalChange;
			}

			this.IncrementColumnWidth(horizontalChange);
			this.Data = null;

			return true;
		}

		// Public members
		/// <summary>
		/// Gets or sets the background brush used when the splitter is in a header.
		/// </summary>
		public Brush BackgroundHeader {
			get { return (Brush)this.GetValue(BackgroundHeaderProperty); }
			set { this.SetValue(BackgroundHeaderProperty, value); }
		}

		/// <summary>
		/// Gets or sets the background brush used when the splitter is not in a header.
		/// </summary>
		public Brush BackgroundNormal {
			get { return (Brush)this.GetValue(BackgroundNormalProperty); }
			set { this.SetValue(BackgroundNormalProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the splitter is in a header.
		/// </summary>
		public bool IsInHeader {
			get { return (bool)this.GetValue(IsInHeaderProperty); }
			set { this.SetValue(IsInHeaderProperty, value); }
		}

		/// <summary>
		/// Creates an <see cref="AutomationPeer"/> for the <see cref="TreeListViewSplitter"/>.
		/// </summary>
		/// <returns>An <see cref="AutomationPeer"/> for the <see cref="TreeListViewSplitter"/>.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new TreeListViewSplitterAutomationPeer(this);
		}

		/// <summary>
		/// Occurs when the <see cref="TreeListViewSplitter"/> receives a key event.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains event data.</param>
		protected override void OnKeyDown(KeyEventArgs e) {
			if (e == null) throw new ArgumentNullException("e");

			switch (e.Key) {
				case Key.Left:
					e.Handled = this.TryIncrementColumnWidth(-10);
					break;

				case Key.Up:
					break;

				case Key.Right:
					e.Handled = this.TryIncrementColumnWidth(10);
					break;

				case Key.Escape:
					if (this.Data != null) {
						this.Cancel();
						e.Handled = true;
					}
					break;
			}
		}

		/// <summary>
		/// Occurs when the <see cref="TreeListViewSplitter"/> loses keyboard focus.
		/// </summary>
		/// <param name="e">A <see cref="KeyboardFocusChangedEventArgs"/> that contains event data.</param>
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e) {
			base.OnLostKeyboardFocus(e);

			// Cancel any active resize
			if (this.Data != null) this.Cancel();
		}

		/// <summary>
		/// Gets or sets the style of the preview shown while dragging.
		/// </summary>
		public Style PreviewStyle {
			get { return (Style)this.GetValue(PreviewStyleProperty); }
			set { this.SetValue(PreviewStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets which columns are resized.
		/// </summary>
		public GridResizeBehavior ResizeBehavior {
			get { return (GridResizeBehavior)this.GetValue(ResizeBehaviorProperty); }
			set { this.SetValue(ResizeBehaviorProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether a preview is shown while dragging instead of resizing immediately.
		/// </summary>
		public bool ShowsPreview {
			get { return (bool)this.GetValue(ShowsPreviewProperty); }
			set { this.SetValue(ShowsPreviewProperty, value); }
		}

		// Adorner class for displaying the preview during a split
		private sealed class PreviewAdorner : Adorner {

			private Decorator decorator;
			private TranslateTransform transform;

			public PreviewAdorner(TreeListViewSplitter splitter, Style previewStyle)
				: base(splitter) {
				Control control = new Control();
				control.Style = previewStyle;
				control.IsEnabled = false;

				this.decorator = new Decorator();
				this.decorator.Child = control;
				this.decorator.RenderTransform = this.transform = new TranslateTransform();

				this.AddVisualChild(this.decorator);
			}

			protected override Size ArrangeOverride(Size finalSize) {
				this.decorator.Arrange(new Rect(new Point(), finalSize));
				return finalSize;
			}

			protected override Visual GetVisualChild(int index) {
				if (index != 0) throw new ArgumentOutOfRangeException("index", "Only supports one visual child.");
				return this.decorator;
			}

			public double OffsetX {
				get { return this.transform.X; }
				set { this.transform.X = value; }
			}

			// Gets the count of visual children
			protected override int VisualChildrenCount {
				get { return 1; }
			}
		}

		// Holds relevant resize data
		private class ResizeData {

			public TreeListViewColumn ColumnWithLowerIndex;
			public int ColumnWithLowerIndexValue;
			public GridLength WidthWithLowerIndex;
			public TreeListViewColumn ColumnWithUpperIndex;
			public int ColumnWithUpperIndexValue;
			public GridLength WidthWithUpperIndex;

			public PreviewAdorner Adorner;
			public bool ShowsPreview;
			public TreeListViewRowPresenterBase Owner;
			public double MaximumRightChange;
			public double MinimumRightChange;
			public GridResizeBehavior GridResizeBehavior;
			public SplitBehavior SplitBehavior;
			public int SplitterIndex;
			public double SplitterWidth;
		}

		/// <summary>
		/// SplitBehavior defines what is being resized.
		/// </summary>
		private enum SplitBehavior {
			Split = 0,
			ResizeLower = 1,
			ResizeUpper = 2
		}
	}
}
