/*
 * Models one encoder on a drive port: its selected type, port and slot numbers, names,
 * availability, selection and visibility, plus groups of parameter models for setup views. It
 * raises property changes and an EncoderModelParameterChanged event, and exposes a lookup for its
 * parameters by name. Applicability flags tell whether linear feedback and homing freeze setup
 * apply.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Parameters;
using RENLEZA.Aoi.Constants;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Fields.Encoder;

namespace RENLEZA.Aoi.Models.EncoderSlot
{
    using ParameterFinderFunction = System.Func<string, IParameter>;

    public interface IEncoderModel : INotifyPropertyChanged
    {
        EncoderType SelectedEncoderType { get; set; }
        DevicePortNumber DevicePortNumber { get; set; }
        /// <summary>
        /// Read-only, unlike DevicePortNumber, which callers can set.
        /// </summary>
        EncoderDrivePortOrder EncoderDrivePortOrder { get; }
        int SlotNumber { get; }
        int PortNumber { get; }
        string DefaultName { get;  }
        string FullName { get; }
        
        event System.EventHandler<EncoderModelParameterChangedEventArgs> EncoderModelParameterChanged;
        
        /// <summary>
        /// Maps a parameter name to an IParameter, following the alias declared inside the
        /// namespace.
        /// </summary>
        ParameterFinderFunction FindParameterByNameFunc { get; }

        bool IsAvailable { get; set; }
        bool IsSelected { get; set; }
        /// <summary>
        /// Read-only, while IsAvailable and IsSelected are settable.
        /// </summary>
        bool IsVisible { get; }

        IEnumerable<IParameterModel> ThermistorSetupModels { get; set; } 
        
        IEnumerable<IParameterModel> AdvancedSetupModels { get; set; } 

        IEnumerable<IParameterModel> SetupModels { get;  set; }

        IEnumerable<IParameterModel> TypeModels { get; set; }

        IEnumerable<IParameterModel> LinearFeedbackModels { get; set; }

        bool LinearFeedbackConfigurationApplicable { get; }

        IEnumerable<IParameterModel> AutoConfigurationModels { get;  set; }

        IEnumerable<IParameterModel> EncoderBitsModels { get; set; }

        bool HomingFreezeConfigurationApplicable { get; }
    }
}
