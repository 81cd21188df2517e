/*
 * Finds the expanded tree view row that lies at a given vertical mouse position.
 * LocateTreeViewItem walks the visual tree under the TreeView depth first and tests each
 * TreeViewItem it meets. The test takes the item's first ContentPresenter and maps its bounds into
 * TreeView coordinates. The search stops at the first item whose vertical span contains the stored
 * mouse Y. If no item matches, the result is null.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Utils.General;
using System.Windows.Media;
using System.Linq;
using System.Collections.Generic;

namespace FenveZa.Virgo.Project.ProjectTree.ViewTools
{
    /// <summary>
    /// Each instance captures one TreeView and one point, so a new locator is needed for each new
    /// mouse position.
    /// </summary>
    internal class TreeViewItemLocator
    {
        private readonly TreeView _treeView;
        private readonly Point _mousePosition;
        /// <summary>
        /// This is also the stop flag for the recursion, because a non-null value ends every loop
        /// level.
        /// </summary>
        private TreeViewItem _desiredNode;

        public TreeViewItemLocator(TreeView treeView, Point mousePosition)
        {
            Requires.NotNull(treeView, nameof(treeView));
            _treeView = treeView;
            _mousePosition = mousePosition;
        }
        public TreeViewItem LocateTreeViewItem()
        {
            // A second call keeps the earlier match.
            FindNode(_treeView);
            return _desiredNode;
        }
        /// <summary>
        /// Other visual children are searched at every depth, but a TreeViewItem's children are
        /// searched only when the item is expanded, so rows inside collapsed items are never
        /// matched.
        /// </summary>
        private void FindNode(DependencyObject parent)
        {
            var childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var node = child as TreeViewItem;
                if (node != null)
                {
                    // A parent is tested before its children, so the first row whose span contains
                    // the Y value wins.
                    if (IsDesiredNode(node))
                    {
                        _desiredNode = node;
                        return;
                    }

                    if (node.IsExpanded)
                    {
                        FindNode(node);
                    }
                }
                else
                {
                    FindNode(child);
                }

                // This check lets a match found in a deeper call stop the remaining siblings at
                // this level.
                if (_desiredNode != null)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// A node without any ContentPresenter in its subtree can never match.
        /// </summary>
        private bool IsDesiredNode(DependencyObject node)
        {
            var contentPresenter = GetContentPresenters(node).FirstOrDefault() as ContentPresenter;
            if (contentPresenter != null)
            {
                var nodeBounds = GetNodeBounds(contentPresenter);
                return IsMousePositionWithinNodeVerticalBounds(nodeBounds);
            }
            return false;
        }
        private Rect GetNodeBounds(ContentPresenter content)
        {
            var transform = content.TransformToVisual(_treeView);
            // The rectangle starts at the presenter's own origin. TransformBounds then shifts it
            // into TreeView coordinates, where the mouse point is expressed.
            var bounds = new Rect(0, 0, content.ActualWidth, content.ActualHeight);
            return transform.TransformBounds(bounds);
        }
        /// <summary>
        /// X is ignored. The bounds are inclusive, so with Top 40 and Bottom 60 a Y of 60 matches,
        /// and a row starting at 60 would match too.
        /// </summary>
        private bool IsMousePositionWithinNodeVerticalBounds(Rect nodeBounds)
        {
            return _mousePosition.Y >= nodeBounds.Top && _mousePosition.Y <= nodeBounds.Bottom;
        }

        /// <summary>
        /// The list is built in depth-first order, with each presenter added before any presenters
        /// nested inside it.
        /// </summary>
        private static List<DependencyObject> GetContentPresenters(DependencyObject parent)
        {
            var contentPresenters = new List<DependencyObject>();
            var childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is ContentPresenter)
                {
                    contentPresenters.Add(child);
                }

                var childPresenters = GetContentPresenters(child);
                contentPresenters.AddRange(childPresenters);
            }
            return contentPresenters;
        }
    }
}
