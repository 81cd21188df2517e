namespace FenveZa.GuidedSetup.PlcControlledMotion
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// The setup's page templates. MEF exports this dictionary and the application merges it into its
    /// resources, so the page view models the tabs hold show with these templates. (It lives in the root
    /// namespace: a .Resources namespace would hide the Properties.Resources class from the code that names
    /// it plainly as Resources.)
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
