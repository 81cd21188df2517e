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
			if (column.HeaderContainerStyle != null)
				treeListViewColumnHeader.Style = column.HeaderContainerStyle;
			return treeListViewColumnHeader;
		}

		/// <summary>Updates the child elements.</summary>
		protected override void UpdateChildren() {
			if (Children.Count != 0)
				Children.Clear();

			TreeListViewColumnCollection columns = Columns;

			if (columns == null)
				return;

			Binding binding = new Binding();

			binding.Path = new PropertyPath(SplitterStyleProperty);
			binding.Source = this;
			Binding binding2 = new Binding();

			binding2.Path = new PropertyPath(CanResizeProperty);
			binding2.Source = this;
			foreach (TreeListViewColumn treeListViewColumn in columns) {
				if (treeListViewColumn == null)
					continue;
				UIElement uie = CreateHeader(treeListViewColumn);

				if (uie != null) {
					SetColumn(uie, treeListViewColumn.Index);
					Children.Add(uie);
				}
				if (!treeListViewColumn.IsResizable)
					continue;
				TreeListViewSplitter treeListViewSplitter = new TreeListViewSplitter();

				treeListViewSplitter.IsInHeader = true;
				SetColumn(treeListViewSplitter, treeListViewColumn.Index);
				treeListViewSplitter.SetBinding(StyleProperty, binding);
				treeListViewSplitter.SetBinding(UIElement.IsEnabledProperty, binding2);
				Children.Add(treeListViewSplitter);
				TreeListViewColumnHeader treeListViewColumnHeader = uie as TreeListViewColumnHeader;

				if (treeListViewColumnHeader != null) {
					Binding binding3 = new Binding("IsMouseOver");

					binding3.Source = treeListViewSplitter;
					treeListViewColumnHeader.SetBinding(TreeListViewColumnHeader.IsMouseOverSplitterProperty, binding3);
				}
			}
		}
	}
}
