/*
 * Declares the coordinator for the control setup page. It hands out parameter model groups for
 * reference configuration, speed references and jog, the motor speed control options as key/text
 * pairs with the chosen long key, and the hardware enable and run permit settings. Each optional
 * group has a bool saying whether it applies, and INotifyPropertyChanged lets bindings follow
 * changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.Coordinators;

namespace FenveZa.GuidedSetup.FastStart.Coordinators
{
    public interface IControlSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        IEnumerable<IParameterModel> ReferenceConfigurationModels { get; }
        
        IEnumerable<IParameterModel> SpeedReferenceModels { get; }
        bool SpeedReferenceSetupApplicable { get; }
        
        IEnumerable<NullableKeyValuePair<long, string>> MotorSpeedControlConfigurationPairs { get; }
        long SelectedMotorSpeedControlConfiguration { get; set; }
        
        
        bool HardwareEnableSetupApplicable { get; }
        long HardwareEnableEnabled { get; set; }
        
        bool RunPermitSetupApplicable { get; }
        
        long RunPermitEnabled { get; set; }
        
        bool JogSetupApplicable { get; }
        
        IEnumerable<IParameterModel> JogConfigurationModels { get; }
    }
}
