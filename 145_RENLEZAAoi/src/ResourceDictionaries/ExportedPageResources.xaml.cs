namespace RENLEZA.Aoi.ResourceDictionaries
{
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// MEF exports this dictionary as a ResourceDictionary; the application merges it, so each
    /// tab's page view model is shown by its page view.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedPageResources
    {
        public ExportedPageResources()
        {
            this.InitializeComponent();
        }
    }
}
