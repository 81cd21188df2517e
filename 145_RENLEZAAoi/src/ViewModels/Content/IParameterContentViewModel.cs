/*
 * A titled, described group of parameter view models that also acts as a context help viewer.
 */
namespace RENLEZA.Aoi.ViewModels.Content
{
	using System.Collections.Generic;
	using Aoi.ContextHelp;
	using RENLEZA.Aoi.ViewModels.Parameter;

	public interface IParameterContentViewModel : IContextHelpViewer
	{
		string Title { get; }

		string Description { get; }

		IEnumerable<IParameterViewModel> Parameters { get; }
	}
}
