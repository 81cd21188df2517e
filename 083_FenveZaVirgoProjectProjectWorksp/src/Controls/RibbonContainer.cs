using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Controls
{
    /// <summary>
    /// A panel for ribbon controls used in the Project Workspace.
    /// </summary>
    /// <remarks>
    /// It is derived from <see cref="System.Windows.Controls.Border"/> and hosts an internal wrap panel.
    /// </remarks>
    [Export(typeof(IRibbonItem))]
    [Export(typeof(IRibbonContainer))]
    [System.ComponentModel.Composition.PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class RibbonContainer : Border, IRibbonContainer, IRibbonItem
    {
        #region Members
        /// <summary>
        /// The internal wrap panel and where items are then added in this outer border
        /// </summary>
        private readonly WrapPanel _internalWrapPanelPanel = new WrapPanel();
        #endregion Members

        #region Properties
        /// <summary>
        /// Gets or sets the label for this container.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the label of this container.</returns>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the corner radius of the border for this container.
        /// </summary>
        /// <returns>A <see cref="System.Windows.CornerRadius"/> that represents the corner radius.</returns>
        public CornerRadius ContainerCornerRadius
        {
            // These wrappers expose the Border's own properties under the container interface
            // names.
            get { return this.CornerRadius; }
            set { this.CornerRadius = value; }
        }

        /// <summary>
        /// Gets or sets the thickness of the border for this container.
        /// </summary>
        /// <returns>A <see cref="System.Windows.Thickness"/> that represents the border thickness.</returns>
        public Thickness ContainerBorderThickness
        {
            get { return this.BorderThickness; }
            set { this.BorderThickness = value; }
        }

        /// <summary>
        /// Gets or sets the brush used to paint the border of this container.
        /// </summary>
        /// <returns>A <see cref="System.Windows.Media.Brush"/> that represents the brush.</returns>
        public Brush ContainerBorderBrush
        {
            get { return this.BorderBrush; }
            set { this.BorderBrush = value; }
        }

        /// <summary>
        /// Gets or sets the padding with in the border for this container.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Windows.Thickness"/> that represents the padding.
        /// </returns>
        public Thickness ContainerPadding
        {
            get { return this.Padding; }
            set { this.Padding = value; }
        }

        /// <summary>
        /// Gets or sets the margin for this container.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Windows.Thickness"/> that represents the margin.
        /// </returns>
        public Thickness ContainerMargin
        {
            get { return this.Margin; }
            set { this.Margin = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates the dimension in which child items are arranged.
        /// </summary>
        /// <returns>A <see cref="System.Windows.Controls.Orientation"/> that represents the orientation of the container.</returns>
        public Orientation Orientation
        {
            // Orientation and children belong to the inner WrapPanel, not to the Border, so items
            // wrap inside the outlined area.
            get { return _internalWrapPanelPanel.Orientation; }
            set { _internalWrapPanelPanel.Orientation = value; }
        }

        /// <summary>
        /// Gets the collection of child elements of this container.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Windows.Controls.UIElementCollection"/> that contains the child items.
        /// </returns>
        public UIElementCollection Children
        {
            // Children are held by the inner WrapPanel, since a Border can take only one child.
            get { return _internalWrapPanelPanel.Children; }
        }

        /// <summary>
        /// A value indicating whether this container has items.
        /// </summary>
        public bool HasItems
        {
            // True only when at least one element has been added to the inner panel.
            get { return Children.Count > 0; }
        }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public RibbonContainer()
            : base()
        {
            // The WrapPanel must be the Border's single child, or the items added through Children
            // would not appear.
            Child = _internalWrapPanelPanel;
            // Gives a light grey outline by default. It only shows once a border thickness is set.
            ContainerBorderBrush = Brushes.LightGray;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Adds the specified item to a container.
        /// </summary>
        /// <param name="child">The item to be added.</param>
        public void AddChild(UIElement child)
        {
            Children.Add(child);
        }

        /// <summary>
        /// Inserts the specified item to a container at a given index.
        /// </summary>
        /// <param name="index">Index where the child item is to be inserted.</param>
        /// <param name="child">The item to be inserted.</param>
        public void InsertChild(int index, System.Windows.UIElement child)
        {
            // Follows UIElementCollection.Insert rules: the index must lie between 0 and Count.
            Children.Insert(index, child);
        }

        /// <summary>
        /// Removes the specified item from a container.
        /// </summary>
        /// <param name="child">The item to be removed.</param>
        public void RemoveChild(UIElement child)
        {
            Children.Remove(child);
        }

        /// <summary>
        /// Clears the container of all child elements.
        /// </summary>
        public void Clear()
        {
            Children.Clear();
        }
        #endregion Methods
    }
}
