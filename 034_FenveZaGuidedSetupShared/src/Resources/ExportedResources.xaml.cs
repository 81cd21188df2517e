// The class sits in the root namespace, not in "...Shared.Resources": a namespace of that name would hide the
// Properties.Resources class that this assembly's code names as "Resources".
namespace FenveZa.GuidedSetup.Shared
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// The default templates of the guided setups' shared content view models. MEF exports this
    /// dictionary as a ResourceDictionary, and the application merges every exported dictionary
    /// into its resources, so a ContentControl bound to one of these view models shows it.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        public ExportedResources()
        {
            // Loads the XAML half of this partial class; without it the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
