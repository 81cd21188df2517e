using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.UI.Views.Scope.Resources
{
    /// <summary>
    /// The scope view's templates; the application merges every exported dictionary at start.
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
