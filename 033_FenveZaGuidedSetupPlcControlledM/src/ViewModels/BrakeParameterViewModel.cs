using System.Windows;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels
{
    /// <summary>
    /// One group of parameter fields placed on the brake diagram.
    /// </summary>
    public sealed class BrakeParameterViewModel
    {
        /// <summary>
        /// Margin that places the fields over the diagram image.
        /// </summary>
        public Thickness Position { get; set; }

        public IParameterContentViewModel ContentViewModel { get; set; }
    }
}
