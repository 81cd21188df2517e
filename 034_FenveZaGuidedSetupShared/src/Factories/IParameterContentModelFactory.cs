using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    /// <summary>
    /// Interface for the parameter content model factory.
    /// </summary>
    public interface IParameterContentModelFactory
    {
        /// <summary>
        /// Builds a parameter content model.
        /// </summary>
        /// <param name="title">A title to associate with the control the model is associated with.</param>
        /// <param name="description">The description associated with the page and parameters.</param>
        /// <param name="contextHelp">A context help model to display with the parameter panel.</param>
        /// <returns>A parameter content model.</returns>
        IParameterContentModel Build(string title = "", string description = "", IContextHelpModel contextHelp = null);

        /// <summary>
        /// Builds a parameter content model.
        /// </summary>
        /// <param name="extendedParameterModels">An enumerable collection of parameter models to initialise with.</param>
        /// <param name="title">A title to associate with the control the model is associated with.</param>
        /// <param name="description">The description associated with the page and parameters.</param>
        /// <param name="contextHelp">A context help model to display with the parameter panel.</param>
        /// <returns>A parameter content model.</returns>
        IParameterContentModel Build(IEnumerable<IParameterModel> extendedParameterModels, string title = "", string description = "", IContextHelpModel contextHelp = null);
    }
}
