/*
 * Gathers motor setup content, with control configuration and nameplate parameters as parameter
 * content and thermal protection as a question beside its IO content.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.MotorSetup
{
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    public interface IMotorSetupContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IParameterContentModel ControlConfigurationContent { get; }

        /// <summary>
        /// Thermal protection has two entries, this IO model and the question below.
        /// </summary>
        IIoParameterContentModel ThermalProtectionIoContent { get; }

        IMultipleChoiceQuestionModel ThermalProtectionQuestion { get; }

        IParameterContentModel NameplateParametersContent { get; }
    }
}
