using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>Represents a <see cref="TreeListView"/> row presenter element.</summary>
	[DesignTimeVisible(false)]
	public class TreeListViewRowPresenter : TreeListViewRowPresenterBase {
		
		/// <summary>Identifies the <see cref="Content"/> dependency property.</summary>
		public static readonly DependencyProperty ContentProperty = ContentControl.ContentProperty.AddOwner(typeof(TreeListViewRowPresenter), new FrameworkPropertyMetadata(null, OnContentChanged));
		
		/// <summary>Identifies the <see cref="IndentationIncrement"/> dependency property.</summary>
		public static readonly DependencyProperty IndentationIncrementProperty = TreeListView.IndentationIncrementProperty.AddOwner(typeof(TreeListViewRowPresenter));
		
		/// <summary>Gets or sets the content.</summary>
		/// <value>The content.</value>
		public object Content {
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		/// <summary>Called when the content has been changed.</summary>
		/// <param name="d">The <see cref="DependencyObject"/> on which the property has changed value.</param>
		/// <param name="e">Event data that is issued by any event that tracks changes to the effective value of this property.</param>
		static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			TreeListViewRowPresenter treeListViewRowPresenter = d as TreeListViewRowPresenter;

			if (treeListViewRowPresenter != null)
				treeListViewRowPresenter.UpdateChildren();
		}

		/// <summary>Creates a cell UI for a given column.</summary>
		/// <param name="column">The column for which a cell will be created.</param>
		/// <returns>The cell <see cref="UIElement"/>.</returns>
		protected virtual UIElement CreateCell(TreeListViewColumn column) {
			if (column == null)
				return null;
			TreeListViewCell treeListViewCell = new TreeListViewCell();
			CellContentType cellContentType = column.CellContentType;

			if ((column.DisplayMemberBinding != null) && ((cellContentType == CellContentType.DisplayMemberOnly) || (cellContentType == CellContentType.Auto))) {
				TextBlock textBlock = new TextBlock();

				textBlock.DataContext = Content;
				textBlock.SetBinding(TextBlock.TextProperty, column.DisplayMemberBinding);
				treeListViewCell.Content = textBlock;
			}
			else if ((Content != null) && ((cellContentType == CellContentType.PresenterContentOnly) || (cellContentType == CellContentType.Auto))) {
				treeListViewCell.Content = Content;
				if (column.CellTemplate != null)
					treeListViewCell.ContentTemplate = column.CellTemplate;
				if (column.CellTemplateSelector != null)
					treeListViewCell.ContentTemplateSelector = column.CellTemplateSelector;
			}
			if (column.Index == 0) {
				treeListViewCell.IsExpanderVisible = true;
				treeListViewCell.SetBinding(TreeListViewCell.IndentationIncrementProperty, new Binding("IndentationIncrement") { Source = this});
			}
			treeListViewCell.SetBinding(StyleProperty, new Binding("CellContainerStyle") {Source = column});
			return treeListViewCell;
		}

		/// <summary>Gets or sets the amount of indentation for each hierarchical level.</summary>
		/// <value>The amount of indentation for each hierarchical level.</value>
		public double IndentationIncrement {
			get { return (double)GetValue(IndentationIncrementProperty); }
			set { SetValue(IndentationIncrementProperty, value); }
		}

		/// <summary>Updates the child elements.</summary>
		protected override void UpdateChildren() {
			if (Children.Count != 0)
				Children.Clear();

			Binding splitterStyleBinding = new Binding();

			splitterStyleBinding.Path = new PropertyPath(SplitterStyleProperty);
			splitterStyleBinding.Source = this;
			Binding canResizeBinding = new Binding();

			canResizeBinding.Path = new PropertyPath(CanResizeProperty);
			canResizeBinding.Source = this;

			TreeListViewColumnCollection columns = Columns;

			if (columns == null)
				return;
			foreach (TreeListViewColumn treeListViewColumn in columns) {
				UIElement uie = CreateCell(treeListViewColumn);

				if (uie != null) {
					SetColumn(uie, treeListViewColumn.Index);
					Children.Add(uie);
				}
				if (treeListViewColumn.IsResizable) {
					TreeListViewSplitter treeListViewSplitter = new TreeListViewSplitter();

					treeListViewSplitter.ResizeBehavior = GridResizeBehavior.CurrentAndNext;
					SetColumn(treeListViewSplitter, treeListViewColumn.Index);
					treeListViewSplitter.SetBinding(StyleProperty, splitterStyleBinding);
					treeListViewSplitter.SetBinding(UIElement.IsEnabledProperty, canResizeBinding);
					Children.Add(treeListViewSplitter);
				}
			}
		}
	}
}
