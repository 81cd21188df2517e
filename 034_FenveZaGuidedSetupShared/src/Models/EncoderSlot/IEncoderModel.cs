/*
 * Model of one encoder position, identified by slot and port numbers. It holds the selected
 * encoder type, the device port number, the drive port order and display names. Change
 * notification runs through INotifyPropertyChanged plus a typed parameter-change event. Members in
 * the Obsolete region carry ObsoleteAttribute, so each use of them raises a compiler warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenveZa.GuidedSetup.Shared.Constants;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Fields.Encoder;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.Shared.Models.EncoderSlot
{
    public interface IEncoderModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Typed event separate from PropertyChanged. Its argument type matches
        /// ISlotEncoderService.EncoderConfigurationChanged, so a service can pass the same
        /// arguments on.
        /// </summary>
        event EventHandler<EncoderModelParameterChangedEventArgs> EncoderModelParameterChanged;

        EncoderType SelectedEncoderType { get; set; }

        DevicePortNumber DevicePortNumber { get; set; }

        /// <summary>
        /// Has only a getter, so callers cannot set the drive port order through this interface.
        /// </summary>
        EncoderDrivePortOrder EncoderDrivePortOrder { get; }

        /// <summary>
        /// Slot and port numbers have only getters through this interface.
        /// </summary>
        int SlotNumber { get; }

        int PortNumber { get; }

        string DefaultName { get; }

        string FullName { get; }

        #region Obsolete

        /// <summary>
        /// Has the same name-to-parameter delegate shape that the IParameterHelper and
        /// IIoParameterHelper methods take, so it can be passed straight to them.
        /// </summary>
        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        Func<string, IParameter> FindParameterByNameFunc { get; }

        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        bool IsAvailable { get; set; }

        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        bool IsSelected { get; set; }

        /// <summary>
        /// Has only a getter, unlike IsAvailable and IsSelected, which are settable.
        /// </summary>
        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        bool IsVisible { get; }

        /// <summary>
        /// Settable sequences of parameter models, each holding one group of encoder setup
        /// parameters.
        /// </summary>
        [Obsolete("Will remove when we refactor to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> AnalogueThermistorSetupModels { get; set; }

        [Obsolete("Will remove when we refactor to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> ThermistorSetupModels { get; set; }

        [Obsolete("Will remove when we refactor to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> AdvancedSetupModels { get; set; }

        [Obsolete("Will remove when we refactor to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> SetupModels { get; set; }

        [Obsolete("Will remove when we refactor to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> TypeModels { get; set; }

        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> LinearFeedbackModels { get; set; }

        /// <summary>
        /// These applicability flags have only getters, unlike the settable model sequences.
        /// </summary>
        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        bool LinearFeedbackConfigurationApplicable { get; }

        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        bool AnalogueThermistorConfigurationApplicable { get; }

        [Obsolete("Will remove when we refactor to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> AutoConfigurationModels { get; set; }

        [Obsolete("Will remove when we refactor to use new ContentPresenter MVVM pattern.")]
        IEnumerable<IParameterModel> EncoderBitsModels { get; set; }

        [Obsolete("Will clean with refactoring of snapbox setup to use new ContentPresenter MVVM pattern.")]
        bool HomingFreezeConfigurationApplicable { get; }

        #endregion Obsolete
    }
}
