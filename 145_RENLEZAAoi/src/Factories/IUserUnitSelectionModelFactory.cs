/*
 * Declares a factory for a user unit selection model; title, description, question and both help
 * contexts are optional.
 */
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Models.Units;

namespace RENLEZA.Aoi.Factories
{
    public interface IUserUnitSelectionModelFactory
    {
        IUserUnitSelectionModel Build(string title = "", string description = "",
            string question = "", IContextHelpModel titleHelpContext = null,
            IContextHelpModel questionHelpContext = null);
    }
}
