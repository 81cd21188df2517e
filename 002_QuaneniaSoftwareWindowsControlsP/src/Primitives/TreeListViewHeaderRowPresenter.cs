/*
 * Builds the header row of a tree list view: for each non-null column it creates a header carrying
 * the column's header content, template, selector and style, plus a splitter in the same slot when
 * the column is resizable. UpdateChildren rebuilds all children from scratch, and the base panel
 * measures and arranges them by their Column attached value.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Primitives {
	/// <summary>Represents a <see cref="TreeListView"/> header row presenter element.</summary>
	[DesignTimeVisible(false)]
	public class TreeListViewHeaderRowPresenter : TreeListViewRowPresenterBase {

		/// <summary>Creates a header UI for a given column.</summary>
		/// <param name="column">The column for which a header will be created.</param>
		/// <returns>The header <see cref="UIElement"/>.</returns>
		protected virtual UIElement CreateHeader(TreeListViewColumn column) {
			if (column == null)
				return null;
			TreeListViewColumnHeader treeListViewColumnHeader = new TreeListViewColumnHeader();

			treeListViewColumnHeader.Content = column.Header;
			treeListViewColumnHeader.ContentTemplate = column.HeaderTemplate;
			treeListViewColumnHeader.ContentTemplateSelector = column.HeaderTemplateSelector;
			// Assigned only when set, so a null column style leaves the header's existing style in
			// place.
			if (column.HeaderContainerStyle != null)
				treeListViewColumnHeader.Style = column.HeaderContainerStyle;
			return treeListViewColumnHeader;
		}

		/// <summary>Updates the child elements.</summary>
		protected override void UpdateChildren() {
			// Runs again whenever columns change, so old headers and splitters must go first or
			// they would pile up.
			if (Children.Count != 0)
				Children.Clear();

			TreeListViewColumnCollection columns = Columns;

			if (columns == null)
				return;

			// Both bindings read from this presenter and are shared by every splitter, so one
			// change to SplitterStyle or CanResize reaches them all.
			Binding splitterStyleBinding = new Binding();

			splitterStyleBinding.Path = new PropertyPath(SplitterStyleProperty);
			splitterStyleBinding.Source = this;
			Binding canResizeBinding = new Binding();

			canResizeBinding.Path = new PropertyPath(CanResizeProperty);
			canResizeBinding.Source = this;
			foreach (TreeListViewColumn treeListViewColumn in columns) {
				if (treeListViewColumn == null)
					continue;
				UIElement uie = CreateHeader(treeListViewColumn);

				if (uie != null) {
					// The slot is the column's Index; the base clamps it into range when measuring
					// and arranging.
					SetColumn(uie, treeListViewColumn.Index);
					Children.Add(uie);
				}
				if (!treeListViewColumn.IsResizable)
					continue;
				TreeListViewSplitter treeListViewSplitter = new TreeListViewSplitter();

				treeListViewSplitter.IsInHeader = true;
				// The splitter shares its header's slot and rect, and being added later it draws
				// above the header.
				SetColumn(treeListViewSplitter, treeListViewColumn.Index);
				treeListViewSplitter.SetBinding(StyleProperty, splitterStyleBinding);
				treeListViewSplitter.SetBinding(UIElement.IsEnabledProperty, canResizeBinding);
				Children.Add(treeListViewSplitter);
				TreeListViewColumnHeader treeListViewColumnHeader = uie as TreeListViewColumnHeader;

				// Checked because an overridden CreateHeader may return some other element type.
				if (treeListViewColumnHeader != null) {
					Binding isMouseOverBinding = new Binding("IsMouseOver");

					isMouseOverBinding.Source = treeListViewSplitter;
					treeListViewColumnHeader.SetBinding(TreeListViewColumnHeader.IsMouseOverSplitterProperty, isMouseOverBinding);
				}
			}
		}
	}
}
