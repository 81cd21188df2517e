/*
 * Places one parameter content view model on a diagram at a Thickness position, with no change
 * notification.
 */
using System.Windows;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.ViewModels.PlcCm
{
    public sealed class BrakeParameterViewModel
    {
        public Thickness Position { get; set; }
        public IParameterContentViewModel ContentViewModel { get; set; }
    }
}
