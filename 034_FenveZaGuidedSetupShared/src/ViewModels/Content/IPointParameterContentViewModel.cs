/*
 * Binds one parameter content view model to a System.Windows.Point position.
 */
using System.Windows;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public interface IPointParameterContentViewModel
    {
        IParameterContentViewModel Parameter { get; }
        Point Point { get; }
    }
}
