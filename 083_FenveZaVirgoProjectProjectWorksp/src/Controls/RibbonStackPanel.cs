using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Project.ProjectWorkspace;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Controls
{
    /// <summary>
    /// A user control for doing stack panels in the Project Ribbon
    /// </summary>
    [Export(typeof(IRibbonItem))]
    [Export(typeof(IRibbonStackPanel))]
    [System.ComponentModel.Composition.PartCreationPolicy(CreationPolicy.NonShared)]
    internal class RibbonStackPanel : QuaneniaSoftware.Windows.Controls.Ribbon.Controls.StackPanel, FenveZa.Virgo.ProjectActivity.UI.Ribbon.IRibbonStackPanel, FenveZa.ActivityShell.UI.Ribbon.IRibbonItem
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FenveZa.Virgo.Project.ProjectWorkspace.Controls.RibbonStackPanel"/> class
        /// </summary>
        public RibbonStackPanel() : base()
        {
            // Children are shown large by default.
            IsLargeChildren = true;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets or sets the label for this stack panel.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the label of this stack panel.</returns>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether button style is set for children.
        /// </summary>
        public bool IsLargeChildren
        {
            get
            {
                // Only Large counts as true; any other variant size reads as false.
                return VariantSize == VariantSize.Large;
            }
            set 
            {
                // False maps to Small, never to the medium size.
                VariantSize = value ? VariantSize.Large : VariantSize.Small;
            }
        }

        /// <summary>
        /// Gets the collection of child elements of this container.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Windows.Controls.UIElementCollection"/> that contains the child items.
        /// </returns>
        UIElementCollection IRibbonStackPanel.Children
        {
            get
            {
                // Explicit interface member: it exposes the base panel's children through
                // IRibbonStackPanel.
                return base.Children; 
            }
        }
        #endregion Properties
    }
}
