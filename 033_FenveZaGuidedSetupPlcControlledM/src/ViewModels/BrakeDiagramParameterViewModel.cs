using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels
{
    /// <summary>
    /// The brake diagram image with the parameter groups and the text labels placed over it by margin.
    /// </summary>
    public sealed class BrakeDiagramParameterViewModel
    {
        public BitmapImage ImageDiagram { get; set; }

        public IEnumerable<BrakeParameterViewModel> Models { get; set; }

        /// <summary>
        /// Each label text with the margin that places it.
        /// </summary>
        public IEnumerable<KeyValuePair<string, Thickness>> Labels { get; set; }
    }
}
