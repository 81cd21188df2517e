/*
 * A diagram made of one image plus parameter content groups, each placed at a point.
 */
namespace RENLEZA.Aoi.ViewModels.Content
{
	using System.Collections.Generic;

	public interface IDiagramContentViewModel
	{
		IImageContentViewModel Image { get; }

		IEnumerable<IPointParameterContentViewModel> Parameters { get; }
	}
}
