/*
 * Builds user unit selection models. All five arguments are optional: the text arguments default
 * to empty strings and the help contexts to null, so Build() alone is a valid call.
 */
using FenveZa.GuidedSetup.Shared.Models.Units;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;

namespace FenveZa.GuidedSetup.PumpAndFlow.Factories
{
    public interface IUserUnitSelectionModelFactory
    {
        IUserUnitSelectionModel Build(
            string title = "",
            string description = "",
            string question = "",
            IContextHelpModel titleHelpContext = null,
            IContextHelpModel questionHelpContext = null);
    }
}
