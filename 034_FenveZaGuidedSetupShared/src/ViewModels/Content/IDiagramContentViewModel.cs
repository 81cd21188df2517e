/*
 * Describes diagram content as one image plus parameters, each paired with a point.
 */
using System.Collections.Generic;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public interface IDiagramContentViewModel
    {
        IImageContentViewModel Image { get; }
        IEnumerable<IPointParameterContentViewModel> Parameters { get; }
    }
}
