namespace FenveZa.Virgo.UI.Views.GT8.Autotune.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// The autotune's templates (the wizard and its pages), exported so the application merges them.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
