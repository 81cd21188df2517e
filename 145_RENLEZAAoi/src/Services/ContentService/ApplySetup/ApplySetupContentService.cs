using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Services.ContentService.ApplySetup
{
    /// <summary>
    /// Builds the title content for the summary (apply setup) page of the F600, H300 and PlcCm setups.
    /// </summary>
    public class ApplySetupContentService : ContentServiceBase, IApplySetupContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public ApplySetupContentService(IParameterContentModelFactory parameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
        }

        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(
            Resources.ApplySetup_Title, string.Empty, new ContextHelpModel { ContextHelpId = @"tab-Apply" });
    }
}
