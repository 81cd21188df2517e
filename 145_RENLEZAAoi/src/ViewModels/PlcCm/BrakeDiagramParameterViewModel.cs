/*
 * A plain holder for a brake diagram: the image, the parameter blocks placed on it, and text
 * labels, each paired with a Thickness position.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.ViewModels.PlcCm
{
    public sealed class BrakeDiagramParameterViewModel
    {
        public BitmapImage ImageDiagram { get; set; }
        public IEnumerable<BrakeParameterViewModel> Models { get; set; }
        public IEnumerable<KeyValuePair<string, Thickness>> Labels { get; set; }
    }
}
