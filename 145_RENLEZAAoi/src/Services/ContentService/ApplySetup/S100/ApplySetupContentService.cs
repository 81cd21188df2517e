/*
 * Exposes the header content for the Apply setup step: the TitleContent getter asks the injected
 * factory for a new model on every read, combining a resource title, an empty description and a
 * fixed help topic.
 */
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Services.ContentService.ApplySetup.S100
{
    public class ApplySetupContentService : ContentServiceBase, IApplySetupContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public ApplySetupContentService(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        public IParameterContentModel TitleContent 
        {
            get
            {
                // The context help gets only an id and no prefix, unlike the Volume and Flow
                // service, which sets both.
                return _parameterContentModelFactory.Build(Resources.ApplySetup_S100_Title, string.Empty, new ContextHelpModel { ContextHelpId = "tab-Apply" });
            }
        }
    }
}
