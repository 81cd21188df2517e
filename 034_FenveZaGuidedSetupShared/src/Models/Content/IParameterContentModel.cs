/*
 * Settable content block: title, description, a sequence of parameter models and context help.
 * IPointParameterContentModel and IUserUnitSelectionModel both reuse it.
 */
using System.Collections.Generic;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Models.Content
{
    public interface IParameterContentModel
    {
        string Title { get; set; }

        string Description { get; set; }

        IEnumerable<IParameterModel> Parameters { get; set; }

        IContextHelpModel ContextHelp { get; set; }
    }
}
