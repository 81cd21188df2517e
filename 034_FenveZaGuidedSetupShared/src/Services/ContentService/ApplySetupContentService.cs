/*
 * Supplies the apply page's title content by asking the parameter content factory for a model with
 * the localised title, an empty description and a help link to the apply tab.
 */
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Properties;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;

namespace FenveZa.GuidedSetup.Shared.Services.ContentService
{
    /// <summary>
    /// Builds the title content for the summary (apply setup) page.
    /// </summary>
    public class ApplySetupContentService : ContentServiceBase, IApplySetupContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public ApplySetupContentService(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        /// <summary>
        /// As an expression-bodied property, each read builds a new content model and a new help
        /// model rather than returning a cached one.
        /// </summary>
        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(
            Resources.ApplySetup_Title, string.Empty, new ContextHelpModel { ContextHelpId = @"tab-Apply" });
    }
}
