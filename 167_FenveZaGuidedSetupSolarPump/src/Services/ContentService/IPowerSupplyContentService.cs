/*
 * Declares the fifteen get-only content models a power-supply content service exposes: ten
 * parameter models, four I/O parameter models and one multiple-choice question. Through its
 * INotifyPropertyChanged base, an implementation raises PropertyChanged to inform bound consumers
 * of property changes.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IPowerSupplyContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel DCPVSupplySetupContent { get; }
        IParameterContentModel LowIrradiationDetectionContent { get; }
        IIoParameterContentModel DCPreChargeIOContent { get; }
        IIoParameterContentModel ACPowerSupplyIOContent { get; }
        IParameterContentModel IrradiationSensorControlModeContent { get; }
        /// <summary>
        /// The irradiation sensor section has a general control-mode model and a separate DC
        /// variant, and its single question is also the DC one. DC and non-DC cases therefore read
        /// different properties.
        /// </summary>
        IParameterContentModel IrradiationSensorControlModeDcContent { get; }
        IParameterContentModel IrradiationSensorControlContent { get; }
        IMultipleChoiceQuestionModel IrradiationSensorControlDcQuestion { get; }
        IIoParameterContentModel IrradiationSensorAnaInContent { get; }
        IIoParameterContentModel IrradiationSensorDigOutContent { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        IParameterContentModel MonitoringNotRequiredContent { get; }
        IParameterContentModel PowerSupplyMonitoringContent { get; }
        IParameterContentModel PowerSupplyMonitoringBitsContent { get; }
    }
}
