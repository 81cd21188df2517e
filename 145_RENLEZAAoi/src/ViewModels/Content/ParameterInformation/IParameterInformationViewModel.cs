/*
 * Identifies a parameter by name, caption, menu and parameter numbers, and a combined
 * menu-and-parameter text.
 */
namespace RENLEZA.Aoi.ViewModels.Content.ParameterInformation
{
	public interface IParameterInformationViewModel
	{
		string Name { get; }

		string Caption { get; }

		int MenuNumber { get; }

		int ParameterNumber { get; }

		string MenuAndParameterNumber { get; }
	}
}
