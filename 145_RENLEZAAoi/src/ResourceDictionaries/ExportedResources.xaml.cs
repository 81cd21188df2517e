namespace RENLEZA.Aoi.ResourceDictionaries
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// MEF exports this dictionary as a ResourceDictionary; the application merges it, so the
    /// wizard's content view models (parameters, questions, I/O choices, images, errors) are shown
    /// by the templates it holds.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        public ExportedResources()
        {
            this.InitializeComponent();
        }
    }
}
