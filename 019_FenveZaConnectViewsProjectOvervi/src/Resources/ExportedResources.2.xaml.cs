using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Connect.Views.ProjectOverview.Resources
{
    /// <summary>
    /// the resource dictionary containing resources for ProjectOverview
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportedResources"/> class.
        /// </summary>
        public ExportedResources()
        {
            // Loads the markup of ExportedResources.xaml into this dictionary; without it the
            // instance exported through MEF as a ResourceDictionary would carry no entries.
            this.InitializeComponent();
        }

        #endregion
    }
}
