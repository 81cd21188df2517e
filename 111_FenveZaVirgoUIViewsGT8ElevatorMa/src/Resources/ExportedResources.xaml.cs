using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorMachine.Resources
{
    /// <summary>
    /// Resource dictionary of elevator machine resources that are made available to other views
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {

        //---------------------------------------------------------------------
        /// <summary>
        /// Create dictionary of resources
        /// </summary>
        public ExportedResources()
        {
            // Loads the XAML dictionary; the MEF export lets other views merge these resources
            // without referencing this assembly directly.
            InitializeComponent();
        }

    }
}
