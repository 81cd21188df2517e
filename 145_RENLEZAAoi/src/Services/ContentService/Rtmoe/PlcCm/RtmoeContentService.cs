/*
 * Exposes the RTMoE gateway mode and link number parameters as page content models, each with its
 * title, text and context help id. Both contents are rebuilt from the service's current parameters
 * on every read. The service's change notifications for those two parameters are passed on as
 * changes of the matching content, so a page bound here rereads it when the selected module
 * changes.
 */
using System.ComponentModel;
using System.Linq;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;

namespace RENLEZA.Aoi.Services.ContentService.Rtmoe.PlcCm
{
    /// <summary>
    /// RTMoE page contents from the RTMoE service's gateway mode and link number parameters.
    /// </summary>
    public sealed class RtmoeContentService : ContentServiceBase, IRtmoeContentService
    {
        private readonly IRtmoeService _rtmoeService;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        public RtmoeContentService(IRtmoeService rtmoeService, IParameterContentModelFactory parameterContentModelFactory)
        {
            _rtmoeService = rtmoeService;
            _parameterContentModelFactory = parameterContentModelFactory;
            _rtmoeService.PropertyChanged += RtmoeServiceOnPropertyChanged;
        }

        public IParameterContentModel GatewayModeContent => Build(_rtmoeService.GatewayModeParameter,
            Resources.RtmoeSetupViewGatewayModeTitle, Resources.RtmoeSetupViewGatewayModeText, "rtmoe_GatewayMode");

        public IParameterContentModel LinkNumberContent => Build(_rtmoeService.LinkNumberParameter,
            string.Empty, Resources.RtmoeSetupViewLinkNumberManualText, "rtmoe_LinkNumber");

        /// <summary>
        /// A null parameter, as when no module is selected, gives content with no parameters rather
        /// than a list holding null.
        /// </summary>
        private IParameterContentModel Build(IParameterModel model, string title, string description, string helpId)
            => _parameterContentModelFactory.Build(model == null ? Enumerable.Empty<IParameterModel>() : new[] { model }, title, description,
                new ContextHelpModel { ContextHelpId = helpId });

        /// <summary>
        /// Only the two parameter names are passed on; other service changes are ignored here.
        /// </summary>
        private void RtmoeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IRtmoeService.GatewayModeParameter)))
            {
                RaisePropertyChanged(nameof(GatewayModeContent));
            }

            if (Equals(e.PropertyName, nameof(IRtmoeService.LinkNumberParameter)))
            {
                RaisePropertyChanged(nameof(LinkNumberContent));
            }
        }
    }
}
