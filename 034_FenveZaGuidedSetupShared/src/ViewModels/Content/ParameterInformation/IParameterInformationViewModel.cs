/*
 * Describes one parameter by name, caption, menu number and parameter number, plus a combined
 * menu-and-parameter string.
 */
namespace FenveZa.GuidedSetup.Shared.ViewModels.Content.ParameterInformation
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
