namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// Class for providing the XAML resource dictionary for the motor setup view
    /// </summary>
    [Export( typeof( ResourceDictionary ) )]
    public partial class ExportedResources
    {
        /// <summary>
        /// Initializes a new instance of the ExportedResources class.
        /// </summary>
        public ExportedResources()
        {
            // Loads the paired XAML dictionary, so the instance exported to MEF carries its
            // resources.
            InitializeComponent();
        }
    }
}
