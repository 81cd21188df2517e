/*
 * Supplies the RTMoE page with two parameter content blocks, gateway mode and link number, which
 * are rebuilt from the RTMoE service each time the property is read. The constructor subscribes to
 * the service's PropertyChanged. The handler turns a change of either service parameter into a
 * notification for the matching content property, so bound views fetch a fresh block.
 */
using System.ComponentModel;
using System.Linq;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.ContentService
{
    /// <summary>
    /// Gateway mode and link number content of the RTMoE page, rebuilt when the RTMoE service
    /// changes either parameter.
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

        /// <summary>
        /// Link number content has no title, only the manual-entry text.
        /// </summary>
        public IParameterContentModel LinkNumberContent => Build(_rtmoeService.LinkNumberParameter,
            string.Empty, Resources.RtmoeSetupViewLinkNumberManualText, "rtmoe_LinkNumber");

        /// <summary>
        /// A null parameter gives an empty group instead of a one-item array holding null. This
        /// happens, for example, when the RTMoE service has no module selected.
        /// </summary>
        private IParameterContentModel Build(IParameterModel model, string title, string description, string helpId)
            => _parameterContentModelFactory.Build(model == null ? Enumerable.Empty<IParameterModel>() : new[] { model }, title, description,
                new ContextHelpModel { ContextHelpId = helpId });

        private void RtmoeServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IRtmoeService.GatewayModeParameter))
            {
                RaisePropertyChanged(nameof(GatewayModeContent));
            }

            // The two checks are independent, and any other property name raises nothing.
            if (e.PropertyName == nameof(IRtmoeService.LinkNumberParameter))
            {
                RaisePropertyChanged(nameof(LinkNumberContent));
            }
        }
    }
}
