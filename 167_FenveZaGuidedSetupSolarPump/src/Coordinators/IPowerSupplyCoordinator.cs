/*
 * Declares what a power supply setup coordinator exposes. Read-only bool flags decide which groups
 * apply, and there are sequences of parameter and IO models for each group, monitoring sequences
 * and one writable long. Through INotifyPropertyChanged, callers can be told when any of these
 * change.
 */
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.Collections.Generic;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public interface IPowerSupplyCoordinator : ICoordinator, INotifyPropertyChanged
    {
        string PowerSupplyDisabledErrorMessage { get; }

        bool HybridItemsApplicable { get; }
        bool LowIrradiationDcItemsApplicable { get; }
        bool LowIrradiationBySensorDcSetupApplicable { get; }
        /// <summary>
        /// This is the only settable member of the interface. It is a long rather than a bool, and
        /// the interface sets no range on its values.
        /// </summary>
        long IsLowIrradiationBySensorDcRequired { get; set; }

        IEnumerable<IParameterModel> DCPVSupplySetupContentModels { get; }
        IEnumerable<IParameterModel> LowIrradiationDetectionContentModels { get; }

        /// <summary>
        /// The IO groups use IIoParameterModel, while the configuration, control and monitoring
        /// groups use IParameterModel.
        /// </summary>
        IEnumerable<IIoParameterModel> DCPreChargeIOContentModels { get; }
        IEnumerable<IIoParameterModel> ACPowerSupplyIOContentModels { get; }
        IEnumerable<IParameterModel> IrradiationSensorControlContentModels { get; }
        IEnumerable<IParameterModel> IrradiationSensorControlModeContentModels { get; }
        IEnumerable<IParameterModel> IrradiationSensorControlModeDcContentModels { get; }
        IEnumerable<IIoParameterModel> IrradiationSensorAnaInContentModels { get; }
        IEnumerable<IIoParameterModel> IrradiationSensorDigOutContentModels { get; }
        bool IrradiationSetupApplicable { get; }

        IEnumerable<IParameterModel> PowerSupplyMonitoringContentModels { get; }
        IEnumerable<IParameterModel> PowerSupplyMonitoringBitsContentModels { get; }
    };
}
