using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics
{
    /// <summary>
    /// The node's image, loaded from its image path in this assembly (as the boundary inputs and outputs load theirs).
    /// </summary>
    public partial class DiagnosticsNode
    {
        public ImageSource ImageSource => new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(ImagePath));
    }
}
