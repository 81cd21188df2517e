using System.Collections.Generic;
using FenveZa.Common.Utils.General;
using NLog;
using System.Windows;
using System.Windows.Input;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Highlighting
{
    /// <summary>
    /// Highlights a set of elements, based on a key. Whenever any UI element in the
    /// set has the mouse over it, the highlight will be shown around any other
    /// elements in the set. This allows the recorder to tell what data category
    /// is in a chart point below the mouse.
    /// </summary>
    public class Highlighter
    {
        /// <summary>
        /// Elements are only ever added here; nothing removes them or unhooks their mouse handlers.
        /// </summary>
        private readonly List<FrameworkElement> _managedElements;
        private readonly string _highlightKey;
        private bool _isHighlighted;
        private FrameworkElement _mouseOverElement;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Internal - creation should use <see cref="HighlightingGrid.GetHighlighter"/>
        /// </summary>
        internal Highlighter(string highlightKey)
        {
            Requires.NotNullOrEmpty(highlightKey, "highlightKey");
            Logger.Debug("Creating highlighter for key '{0}'", highlightKey);

            _highlightKey = highlightKey;
            _managedElements = new List<FrameworkElement>();
        }

        /// <summary>
        /// Internal - registration should use <see cref="HighlightingGrid.GetHighlighter"/>
        /// </summary>
        internal void RegisterElement(FrameworkElement element)
        {
            if (element != null)
            {
                Logger.Debug("Registering UI element {0} with highlight key '{1}'", element.GetType().Name, _highlightKey);
                _managedElements.Add(element);
                element.MouseEnter += OnElement_MouseEnter;
                element.MouseLeave += OnElement_MouseLeave;
            }
        }

        /// <summary>
        /// MouseEnter and MouseLeave both feed UpdateMouseOver, so the latest event sets the whole
        /// group's state.
        /// </summary>
        private void OnElement_MouseEnter(object sender, MouseEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                Logger.Trace("Mouse entering element {0} with highlight key '{1}'", element.GetType().Name, _highlightKey);
                UpdateMouseOver(element, true);
            }
        }

        private void OnElement_MouseLeave(object sender, MouseEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element != null)
            {
                Logger.Trace("Mouse leaving element {0} with highlight key '{1}'", element.GetType().Name, _highlightKey);
                UpdateMouseOver(element, false);
            }
        }
        /// <summary>
        /// Leaving any element turns off the highlight for the whole group, even if the mouse went
        /// straight onto another member.
        /// </summary>
        private void UpdateMouseOver(FrameworkElement element, bool isMouseOver)
        {
            _mouseOverElement = isMouseOver ? element : null;
            _isHighlighted = isMouseOver;
            UpdateIsHighlightedOnAllElements();
        }

        private void UpdateIsHighlightedOnAllElements()
        {
            if (_isHighlighted)
            {
                foreach (var element in _managedElements)
                {
                    // Set to true for all of the elements unless the mouse is over this element, in which
                    // case set it to true for all the _other_ elements.
                    bool shouldHighlightElement = _mouseOverElement != null &&
                        (!element.Equals(_mouseOverElement) || _mouseOverElement.GetType() != element.GetType());
                    element.SetCurrentValue(HighlightingGrid.IsHighlightedProperty, shouldHighlightElement);
                    Logger.Trace("Setting highlight to {0} for element {1} with highlight key '{2}'", shouldHighlightElement, element.GetType().Name, _highlightKey);
                }
            }
            else
            {
                Logger.Trace("Removing highlight from all elements with highlight key '{0}'", _highlightKey);

                // Remove the highlight entirely from all the elements
                foreach (var element in _managedElements)
                {
                    element.SetCurrentValue(HighlightingGrid.IsHighlightedProperty, false);
                }
            }
        }
    }
}
