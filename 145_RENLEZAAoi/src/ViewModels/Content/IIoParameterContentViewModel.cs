/*
 * A titled, described group of I/O parameter view models that also acts as a context help viewer.
 */
namespace RENLEZA.Aoi.ViewModels.Content
{
	using System.Collections.Generic;
	using Aoi.ContextHelp;
	using RENLEZA.Aoi.ViewModels.Io;

	public interface IIoParameterContentViewModel : IContextHelpViewer
	{
		string Title { get; }

		string Description { get; }

		IList<IIoParameterViewModel> IoParameters { get; }
	}
}
