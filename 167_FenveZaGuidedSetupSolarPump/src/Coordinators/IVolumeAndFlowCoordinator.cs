/*
 * Declares a volume and flow coordinator. It has configuration, volume reset input, stop-on-volume
 * and monitoring model sequences, plus two writable longs, each beside a read-only bool.
 * PropertyChanged lets callers follow changes.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface IVolumeAndFlowCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> VolumeAndFlowConfigurationContentModels { get; }
        /// <summary>
        /// This is a settable long, as is IsStopOnVolumeThresholdRequired; no range is set for
        /// either here.
        /// </summary>
        long IsVolumeAndFlowRequired { get; set; }
        bool VolumeAndFlowSetupApplicable { get; }

        IEnumerable<IIoParameterModel> VolumeResetInputContentModels { get; }

        IEnumerable<IParameterModel> StopOnVolumeContentModels { get; }
        long IsStopOnVolumeThresholdRequired { get; set; }
        bool StopOnVolumeThresholdSetupApplicable { get; }

        IEnumerable<IParameterModel> VolumeAndFlowMonitoringContentModels { get; }
        IEnumerable<IParameterModel> VolumeAndFlowMonitoringBitsContentModels { get; }
    };
}
