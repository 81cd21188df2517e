/*
 * Holds a titled, described set of parameter information entries plus one help id for the whole
 * set.
 */
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content.ParameterInformation
{
    public interface IParameterInformationContentViewModel
    {
        string Title { get; }
        string Description { get; }
        IEnumerable<IParameterInformationViewModel> Parameters { get; }
        string HelpId { get; }
    }
}
