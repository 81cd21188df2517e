/*
 * Declares a coordinator that raises property changes and exposes the dry-well parameter models
 * and I/O models, with boolean applicability flags for each detection method.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface IDryWellCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> DryWellModeSetupContentModels { get; }

        bool DryWellFeatureApplicable { get; }

        bool DryWellDelayFeatureApplicable { get; }

        IEnumerable<IParameterModel> DryWellLoadDetectionContentModels { get; }

        /// <summary>
        /// Both detection switches are settable long values, not booleans, and each one has a
        /// matching applicability flag.
        /// </summary>
        long IsDryWellLoadDetectionRequired { get; set; }

        bool DryWellLoadDetectionSetupApplicable { get; }

        IEnumerable<IIoParameterModel> DryWellSwitchIoDetectionContentModels { get; }
        long IsDryWellSwitchDetectionRequired { get; set; }

        bool DryWellSwitchDetectionSetupApplicable { get; }

        IEnumerable<IParameterModel> DryWellDelaySetupContentModels { get; }

        IEnumerable<IParameterModel> DryWellMonitoringContentModels { get; }

        /// <summary>
        /// Monitoring is split into general models and bit models.
        /// </summary>
        IEnumerable<IParameterModel> DryWellMonitoringBitsContentModels { get; }
    }
}
