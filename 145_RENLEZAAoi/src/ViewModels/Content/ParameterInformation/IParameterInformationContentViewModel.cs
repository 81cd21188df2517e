/*
 * A titled, described list of parameter information entries, with a help id for the whole group.
 */
namespace RENLEZA.Aoi.ViewModels.Content.ParameterInformation
{
	using System.Collections.Generic;

	public interface IParameterInformationContentViewModel
	{
		string Title { get; }

		string Description { get; }

		IEnumerable<IParameterInformationViewModel> Parameters { get; }

		string HelpId { get; }
	}
}
