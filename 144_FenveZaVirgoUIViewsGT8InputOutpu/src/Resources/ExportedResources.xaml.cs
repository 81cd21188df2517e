/*
 * Code-behind of a XAML resource dictionary exported through MEF as a ResourceDictionary.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.InputOutput.Resources
{
    [Export(typeof (ResourceDictionary))]
    public partial class ExportedResources
    {
        #region Methods
        #region Constructors

        public ExportedResources()
        {
            // Loads the resources declared in XAML.
            InitializeComponent();
        }

        #endregion

        #endregion
    }
}
