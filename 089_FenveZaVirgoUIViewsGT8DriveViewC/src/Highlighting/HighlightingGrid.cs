using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using NLog;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ParameterControls;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Highlighting
{
    /// <summary>
    /// A grid that allows UI elements inside it to use highlight groups, so that whenever
    /// one of them has the mouse over it, it highlights the other elements in the same group.
    /// </summary>
    public class HighlightingGrid : Grid
    {
        /// <summary>
        /// Highlight color defaults to orange unless the grid's HighlightColor is set.
        /// </summary>
        private const bool AddsBorders = true;
        private static readonly Color DefaultHighlightColor = Colors.Orange;
        public static readonly DependencyProperty HighlightColorProperty = DependencyProperty.Register("HighlightColor", typeof(Color), typeof(HighlightingGrid), new UIPropertyMetadata(DefaultHighlightColor));

        /// <summary>
        /// A key to groups of elements that should be highlighted together.
        /// For example, if all the items that represent a particular part of the
        /// recording have the same highlight key, and the mouse is over any one of them,
        /// all the rest will be highlighted. Highlight keys only have meaning within the
        /// same highlight grid.
        /// </summary>
        public static readonly DependencyProperty HighlightKeyProperty = DependencyProperty.RegisterAttached("HighlightKey", typeof(string), typeof(HighlightingGrid), new PropertyMetadata(OnHighlightKeyChanged));

        /// <summary>
        /// Indicates whether the element should be highlighted.
        /// </summary>
        internal static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.RegisterAttached("IsHighlighted", typeof(bool), typeof(HighlightingGrid), new PropertyMetadata(false));

        /// <summary>
        /// One Highlighter per key per grid, so the same key in two grids forms two separate
        /// groups.
        /// </summary>
        private readonly Dictionary<string, Highlighter> _highlighters;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public HighlightingGrid()
        {
            _highlighters = new Dictionary<string, Highlighter>();
        }

        public Color HighlightColor
        {
            get => (Color)GetValue(HighlightColorProperty);
            set => SetValue(HighlightColorProperty, value);
        }

        #region Set/GetHighlightLabel

        public static void SetHighlightKey(FrameworkElement element, string value)
        {
            element.SetValue(HighlightKeyProperty, value);
        }

        public static string GetHighlightKey(FrameworkElement element)
        {
            return (string)element.GetValue(HighlightKeyProperty);
        }

        #endregion

        internal static void SetIsHighlighted(FrameworkElement element, bool value)
        {
            element.SetValue(IsHighlightedProperty, value);
        }

        internal static bool GetIsHighlighted(FrameworkElement element)
        {
            return (bool)element.GetValue(IsHighlightedProperty);
        }

        /// <summary>
        /// Returns null for an empty key or when the element has no HighlightingGrid ancestor, and
        /// then the element is not highlighted.
        /// </summary>
        internal static Highlighter GetHighlighter(FrameworkElement element, string highlightKey)
        {
            if (!String.IsNullOrEmpty(highlightKey))
            {
                Logger.Debug("Finding highlighting grid for '{0}'", element.GetType().Name);
                HighlightingGrid grid = FindHighlightingGrid(element);
                if (grid != null)
                {
                    return grid.CreateHighlighter(highlightKey);
                }
            }
            return null;
        }

        private static HighlightingGrid FindHighlightingGrid(DependencyObject depObj)
        {
            return FindAncestor<HighlightingGrid>(depObj);
        }

        /// <summary>
        /// Walks the visual tree upward, not the logical tree. It returns null at the root and
        /// never matches depObj itself.
        /// </summary>
        private static T FindAncestor<T>(DependencyObject depObj) where T : class
        {
            if (depObj == null)
            {
                return default;
            }

            Logger.Trace("Finding {0} for '{1}'", typeof(T).Name, depObj.GetType().Name);

            DependencyObject parent = VisualTreeHelper.GetParent(depObj);
            if (parent is T)
            {
                Logger.Trace("Found {0}", typeof(T).Name);
                return parent as T;
            }
            else
            {
                return FindAncestor<T>(parent);
            }
        }

        private Highlighter CreateHighlighter(string highlightKey)
        {
            // Reuses the existing highlighter so every element with the same key joins one group.
            if (!_highlighters.TryGetValue(highlightKey, out var highlighter))
            {
                highlighter = new Highlighter(highlightKey);
                _highlighters.Add(highlightKey, highlighter);
            }
            return highlighter;
        }

        /// <summary>
        /// When the highlight key is set, add some triggers to the element so that it can be highlighted.
        /// </summary>
        private static void OnHighlightKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                // Setup waits for Loaded because the parent, the visual ancestors and the final
                // fill are not known when the key is set.
                element.Loaded += OnElement_Loaded;
            }
        }

        /// <summary>
        /// When the element is loaded, we need to know what it is, so we can define the highlighting in a way
        /// that is best for that type of element.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnElement_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            Logger.Debug("Element {0} has been loaded", element.GetType().Name);

            // Don't continue if the highlight properties have been set already.
            var parent = element.Parent;
            if (parent != null)
            {
                // A parent with a local IsHighlighted value means this element is already wrapped,
                // for example by the border added earlier, so a second load does nothing.
                if (!parent.ReadLocalValue(IsHighlightedProperty).Equals(DependencyProperty.UnsetValue))
                {
                    element.Loaded -= OnElement_Loaded;
                    return;
                }
            }

            // Decide how to highlight the element based on the type of element and write the 
            // appropriate code to highlight it. If we call InvalidateProperty, we can decide how
            // to highlight it based on the actual fill and stroke, not just their values when the 
            // element was created.
            if (element is Path)
            {
                Path path = element as Path;
                // Re-evaluating Fill first means the choice between line and area uses the
                // effective fill, not the value at creation.
                path.InvalidateProperty(Path.FillProperty);
                if (path.Fill == null)
                {
                    HighlightPathLine(path);
                }
                else
                {
                    HighlightPathArea(path);
                }
            }
            else if (element is TextBlock or ParameterEditBox)
            {
                // Text and edit boxes inside a panel get wrapped in a border; without a panel
                // parent their own background is used.
                Panel panelContainer = element.Parent as Panel;
                if (panelContainer is not null)
                {
                    AddHighlightedBorder(panelContainer, element);
                }
                else
                {
                    HighlightBackground(element);
                }
            }
            else if (element is Control)
            {
                HighlightBackground(element);
            }
            else
            {
                Logger.Warn("Element {0} has highlight key but this type of element does not support highlighting", element.GetType().Name);
            }

            // This event handler is only required the first time the items is loaded.
            element.Loaded -= OnElement_Loaded;
        }

        /// <summary>
        /// Highlight an element that has no fill so just a thin line.
        /// </summary>
        /// <param name="path"></param>
        private static void HighlightPathLine(Path path)
        {
            Logger.Debug("Defining highlighting for stroke path by adding another path");

            // Create a path that replicates the same shape and placement
            // of this element, but on top of it so that it can be made into a thicker line.
            if (path.Parent is not Panel panelContainer)
            {
                // Without a panel parent there is nowhere to add the overlay path, so a stroke
                // path gets no highlight.
                return;
            }
            Path newPath = new Path
            {
                StrokeThickness = 10
            };
            // The overlay goes one z-index below the original. The thick transparent stroke still
            // gives a wider hover target.
            int index = Panel.GetZIndex(path) - 1;
            Panel.SetZIndex(newPath, index);
            CopyProperties(path, newPath, new[] { Path.DataProperty });
            // The tooltip is moved, not copied, so only one tooltip appears.
            MoveProperties(path, newPath, new DependencyProperty[] { FrameworkElement.ToolTipProperty });
            if (panelContainer is Canvas)
            {
                CopyProperties(path, newPath, new[] { Canvas.LeftProperty, Canvas.TopProperty, Canvas.RightProperty, Canvas.BottomProperty });
            }
            if (panelContainer is Grid)
            {
                CopyProperties(path, newPath, new[] { Grid.RowProperty, Grid.ColumnProperty, Grid.RowSpanProperty, Grid.ColumnSpanProperty });
            }

            // Make the original path not respond to normal tooltips because the new path is in front and we were
            // getting two tooltips.
            path.IsHitTestVisible = false;

            // Add it to the container
            panelContainer.Children.Add(newPath);
            // IsHighlighted is set before the trigger is added, so the data trigger binds to a
            // defined value.
            SetIsHighlighted(newPath, false);

            // It won't be its original colour when not highlighted so we need to specifically set it to transparent when not highlighted.
            AddTriggerToChangeBrush(newPath, Path.StrokeProperty, new SolidColorBrush(Colors.Transparent));

            // The key is read from the original path because the new path has no key of its own.
            string highlightKey = GetHighlightKey(path);
            RegisterWithHighlighter(newPath, highlightKey);
        }

        private static void HighlightPathArea(Path path)
        {
            Logger.Debug("Defining highlighting for filled path by adding trigger to change fill colour");

            // Add a trigger to change the fill colour of the path
            SetIsHighlighted(path, false);
            var originalFill = path.Fill;
            // The local Fill is cleared so the style setter can apply; a local value would
            // override the style. The original fill becomes the style default.
            path.ClearValue(Path.FillProperty);
            AddTriggerToChangeBrush(path, Path.FillProperty, originalFill);

            // If we don't do this, then the stroke for the next item obscures the fill that is supposed to
            // be highlighted.
            AddTriggerToBringAncestorToFront<Control>(path);

            // A filled path registers itself, while a stroke path registers its overlay.
            string highlightKey = GetHighlightKey(path);
            RegisterWithHighlighter(path, highlightKey);
        }

        /// <summary>
        /// Highlights an element by adding a border around it.
        /// </summary>
        private static void AddHighlightedBorder(Panel panel, FrameworkElement element)
        {
            string elementDescription = GetElementDescription(element);
            Logger.Debug("Defining highlighting on '{0}' {1} in {2} by adding border between them", elementDescription, element.GetType().Name, panel.GetType().Name);

            // Create a border
            Border border = new Border();
            // Marking the border with a local IsHighlighted is what the parent check in
            // OnElement_Loaded detects on reload.
            SetIsHighlighted(border, false);
            border.ClearValue(Border.BorderBrushProperty);
            border.BorderThickness = new Thickness(0);
            border.CornerRadius = element is TextBlock ? new CornerRadius(5) : new CornerRadius(10);

            if (panel is Canvas)
            {
                // Layout placement moves to the border so the wrapped element keeps its position
                // inside the panel.
                MoveProperties(element, border, new DependencyProperty[] { Canvas.LeftProperty, Canvas.TopProperty, Canvas.RightProperty, Canvas.BottomProperty });
            }
            if (panel is Grid)
            {
                MoveProperties(element, border, new DependencyProperty[] { Grid.RowProperty, Grid.ColumnProperty, Grid.RowSpanProperty, Grid.ColumnSpanProperty });
            }
            MoveProperties(element, border, new DependencyProperty[] { MarginProperty, HorizontalAlignmentProperty, VerticalAlignmentProperty });
            // Visibility is bound to the element, so hiding the element also hides its border.
            CopyBindings(element, border, new DependencyProperty[] { VisibilityProperty });
            border.Padding = element is ParameterEditBox ? new Thickness(0) : new Thickness(2);

            // Remove the element from the panel and then add a border
            int childIndex = panel.Children.IndexOf(element);
            panel.Children.Remove(element);
            panel.Children.Insert(childIndex, border);
            border.Child = element;

            // Setup the triggers
            AddTriggerToChangeBrush(border, Border.BackgroundProperty, new SolidColorBrush(Colors.Transparent));
            string highlightKey = GetHighlightKey(element);
            RegisterWithHighlighter(border, highlightKey);
        }

        /// <summary>
        /// Copies the dependency properties from the source element to the target element and then set the value on the source element
        /// to the default value or nothing.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <param name="properties"></param>
        private static void MoveProperties(FrameworkElement source, FrameworkElement target, DependencyProperty[] properties)
        {
            CopyProperties(source, target, properties);
            foreach (var dp in properties)
            {
                // Can't clear the value of margin, unfortunately.
                if (dp.Name == "Margin")
                {
                    source.Margin = new Thickness(0);
                }
                else
                {
                    source.ClearValue(dp);
                }
            }
        }

        /// <summary>
        /// Copies the property values from one element to another.
        /// </summary>
        private static void CopyProperties(DependencyObject source, DependencyObject target, DependencyProperty[] properties)
        {
            foreach (var dp in properties)
            {
                object value = source.GetValue(dp);
                target.SetValue(dp, value);
            }
        }

        private static void CopyBindings(DependencyObject source, DependencyObject target, DependencyProperty[] properties)
        {
            foreach (DependencyProperty dp in properties)
            {
                var currentBinding = BindingOperations.GetBinding(source, dp);

                if (currentBinding != null)
                {
                    // The border binds to the element's current value instead of copying the
                    // binding, so both follow the same source.
                    Binding newBinding = new Binding();
                    newBinding.Path = new PropertyPath(dp);
                    newBinding.Source = source;
                    BindingOperations.SetBinding(target, dp, newBinding);
                }

            }
        }

        /// <summary>
        /// The trigger required to highlight the background, doesn't work on a panel widget, if we replace a
        /// panel widget with a border to achieve the same effect, we couldn't see the widget. Therefore
        /// we only achieve this by adding a trigger to change the background colour of the element.
        /// </summary>
        /// <param name="element"></param>
        private static void HighlightBackground(FrameworkElement element)
        {
            string elementDescription = GetElementDescription(element);
            Logger.Debug("Defining highlighting on '{0}' {1} by adding trigger to its background", elementDescription, element.GetType().Name);

            SetIsHighlighted(element, false);
            // The local Background is cleared so the style default and trigger can take effect.
            element.ClearValue(BackgroundProperty);
            AddTriggerToChangeBrush(element, BackgroundProperty, new SolidColorBrush(Colors.Transparent));
            string highlightKey = GetHighlightKey(element);
            RegisterWithHighlighter(element, highlightKey);
        }

        private static string GetElementDescription(FrameworkElement element)
        {
            // We prefer to include some information about the element to identify it,
            // but can't always, so we'll provide whatever we can.
            if (element is TextBlock textBlock)
            {
                return textBlock.Text;
            }
            if (element is ParameterEditBox editBox)
            {
                // This assumes ToolParameter is set on the edit box; it is used only for logging.
                return editBox.ToolParameter.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates a new data trigger that will change a certain property to a given new value whenever the IsHighlighted property is true.
        /// </summary>
        private static DataTrigger CreateDataTrigger(FrameworkElement element, DependencyProperty property, object newValue)
        {
            Binding binding = new Binding
            {
                Path = new PropertyPath(IsHighlightedProperty),
                Source = element
            };

            DataTrigger trigger = new DataTrigger
            {
                Binding = binding,
                Value = true
            };

            Setter setter = new Setter()
            {
                Property = property,
                Value = newValue
            };

            trigger.Setters.Add(setter);

            return trigger;
        }

        private static Color GetHighlightColor(FrameworkElement element)
        {
            HighlightingGrid grid = FindHighlightingGrid(element);
            if (grid != null)
            {
                return grid.HighlightColor;
            }
            return DefaultHighlightColor;
        }

        private static void RegisterWithHighlighter(FrameworkElement element, string highlightKey)
        {
            if (!string.IsNullOrEmpty(highlightKey))
            {
                Highlighter highlighter = GetHighlighter(element, highlightKey);
                if (highlighter != null)
                {
                    highlighter.RegisterElement(element);
                }
            }
        }

        /// <summary>
        /// Adds a trigger so that if the element is highlighted, the specified brush is used,
        /// otherwise the defaultBrush is used.
        /// </summary>
        private static void AddTriggerToChangeBrush(FrameworkElement element, DependencyProperty property, Brush defaultBrush)
        {
            // Non-brush properties are skipped with a warning, because the trigger setter always
            // supplies a SolidColorBrush.
            if (property.PropertyType != typeof(Brush))
            {
                Logger.Warn("Cannot define brush trigger on element {0} because property type is {1}", element.GetType().FullName, property.PropertyType.FullName);
                return;
            }
            var brush = new SolidColorBrush(GetHighlightColor(element));
            Setter defaultSetter = new Setter()
            {
                Property = property,
                Value = defaultBrush
            };
            var trigger = CreateDataTrigger(element, property, brush);
            AddSetterAndTrigger(element, defaultSetter, trigger);
        }

        private static void AddTriggerToBringAncestorToFront<TAncestor>(FrameworkElement element) where TAncestor : FrameworkElement
        {
            if (element != null)
            {
                TAncestor ancestor = FindAncestor<TAncestor>(element);
                if (ancestor == null)
                {
                    return;
                }
                // The ancestor's z-index is read once; the trigger raises it by one while
                // highlighted. Example: 3 becomes 4.
                int index = Panel.GetZIndex(ancestor);
                int newIndex = index + 1;
                Setter defaultSetter = new Setter()
                {
                    Property = Panel.ZIndexProperty,
                    Value = index
                };
                DataTrigger trigger = CreateDataTrigger(element, Panel.ZIndexProperty, newIndex);
                AddSetterAndTrigger(ancestor, defaultSetter, trigger);
            }
        }

        private static void AddSetterAndTrigger(FrameworkElement element, SetterBase defaultSetter, TriggerBase trigger)
        {
            if (element != null)
            {
                // The new style is based on the current one, so existing setters are kept; each
                // call adds another layer.
                Style style = new Style(element.GetType(), element.Style);
                style.Setters.Add(defaultSetter);
                style.Triggers.Add(trigger);
                element.Style = style;
            }
        }
    }
}
