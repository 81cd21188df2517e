/*
 * Coordinates the cascade soft starter setup screens: method selection, the assist starters' I/O,
 * their sequencing and starts per hour. The models for screens 1, 3 and 4 are built on first read
 * and cached. The assist starter count comes from a stored device setting, up to 2, when there is
 * no number-of-pumps parameter, or else from that parameter, up to 4, where 0 stands for the
 * maximum and any other value is the count plus one. The I/O list is rebuilt lazily after the
 * count, the assist control mode or the selected option module changes, and the previous list is
 * kept for each rebuild.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Fields.F600.Cascade;
using RENLEZA.Aoi.Coordinators;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Services.OptionModuleService;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Repositories;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RENLEZA.Aoi.Coordinators.F600
{
    public sealed class CascadeSetupCoordinator :
        CoordinatorBase, ICascadeSetupCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IIoParameterContentModelHelper _contentModelHelper;

        #region private members
        /// <summary>
        /// Null when the repository has no number-of-pumps parameter; the count then lives in a
        /// device setting and the maximum is 2.
        /// </summary>
        private readonly FenveZa.Parameters.IParameter _numberOfPumpsParameter;
        private readonly FenveZa.Parameters.IParameter _assistControlModeParameter;
        /// <summary>
        /// The I/O list from before the last invalidation, passed to ResetAbsentIo with the new
        /// list on the next rebuild.
        /// </summary>
        private IEnumerable<IIoParameterModel> _oldAssistControlIoModels;
        private IEnumerable<IParameterModel> _assistControlModels;
        private long _numberOfSoftStartersInThisSystem;
        private IEnumerable<IIoParameterModel> _assistControlIoModels;
        private IEnumerable<IParameterModel> _sequencingModels;
        private IEnumerable<IParameterModel> _startsPerHourModels;
        /// <summary>
        /// Key of the device setting holding the assist starter count when there is no
        /// number-of-pumps parameter.
        /// </summary>
        private readonly string _assistSoftStartersSelectionSetting = "05EC1064-5E9A-42E0-8D66-B17F6A3BF1DE";
        #endregion // private members
        public CascadeSetupCoordinator(
            IParameterModelFactory parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            ICachedParameterRepository cachedParameterRepository,
            ISettingsProvider settingsProvider,
            IIoParameterContentModelHelper contentModelHelper,
            IOptionModuleService optionModuleService)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _settingsProvider = settingsProvider;
            _contentModelHelper = contentModelHelper;
            optionModuleService.OptionModuleSelectedDeviceChanged += OptionModuleServiceOnOptionModuleSelectedDeviceChanged;
            _numberOfPumpsParameter = cachedParameterRepository.Parameter(NumberOfPumpsField.CmdqNumberOfPumps);
            if (_numberOfPumpsParameter == null)
            {
                MaximumNumberOfSoftStartersInThisSystem = 2;
                // 1 is passed as the default value for this setting.
                _numberOfSoftStartersInThisSystem = _settingsProvider.ReadDeviceSetting(_assistSoftStartersSelectionSetting, 1L);
            }
            else
            {
                MaximumNumberOfSoftStartersInThisSystem = 4;
                // Subscribed first so later parameter changes keep the count in step, then the
                // current value is read into the count through its property setter.
                _numberOfPumpsParameter.PropertyChanged += NumberOfPumpsParameterOnPropertyChanged;
                SetNumberOfSoftStartersInThisSystem();
            }

            _assistControlModeParameter = cachedParameterRepository.Parameter(AssistControlField.CmdqAssistControlMode);
            if (_assistControlModeParameter != null)
            {
                _assistControlModeParameter.PropertyChanged += AssistControlModeParameterOnPropertyChanged;
            }

        }

        /// <summary>
        /// A different option module device makes the built I/O models stale: the list is kept as
        /// the old one and dropped, so the next read rebuilds it.
        /// </summary>
        private void OptionModuleServiceOnOptionModuleSelectedDeviceChanged(object sender, OptionModuleSelectedDeviceChangedEventArgs e)
        {
            _oldAssistControlIoModels = _assistControlIoModels;
            _assistControlIoModels = null;
            RaisePropertyChanged(nameof(AssistControlIoModels));
        }

        #region Screen1 - Cascade Soft Starter Method Selection

        public IEnumerable<IParameterModel> AssistControlModels
        {
            get
            {
                // Built once on first read and kept for the life of the coordinator.
                return _assistControlModels ?? (_assistControlModels = _parameterModelFactory.Build<AssistControlField>().ToList());
            }
        }

        #endregion // Screen1 - Cascade Soft Starter Method Selection

        #region Screen2 - Assist Soft Starters Setup

        public long NumberOfSoftStartersInThisSystem
        {
            get { return _numberOfSoftStartersInThisSystem; }
            set
            {
                SetProperty(ref _numberOfSoftStartersInThisSystem, value, nameof(NumberOfSoftStartersInThisSystem), NumberOfSoftStartersInThisSystemOnChanged);
            }
        }

        /// <summary>
        /// 2 without the number-of-pumps parameter, 4 with it; fixed at construction.
        /// </summary>
        public long MaximumNumberOfSoftStartersInThisSystem { get; }

        /// <summary>
        /// Without the parameter the count is saved to the device setting as text; with it the
        /// parameter is written as count plus one, except when the count is at the maximum and the
        /// parameter already reads 0, which already means the maximum. With maximum 4: count 2
        /// writes 3, count 4 with a parameter of 5 writes 5, and count 4 with a parameter of 0
        /// writes nothing.
        /// </summary>
        private void NumberOfSoftStartersInThisSystemOnChanged()
        {
            if (_numberOfPumpsParameter == null)
            {
                _settingsProvider.WriteDeviceSetting(
                    _assistSoftStartersSelectionSetting,
                    _numberOfSoftStartersInThisSystem.ToString());
            }
            else
            {
                if (NumberOfSoftStartersInThisSystem != MaximumNumberOfSoftStartersInThisSystem
                    ||
                    _numberOfPumpsParameter.Value.AsLong != 0)
                {
                    _numberOfPumpsParameter.SetValue(NumberOfSoftStartersInThisSystem + 1);
                }
            }

            // Invalidates the I/O list so the next read rebuilds it for the new count.
            _oldAssistControlIoModels = _assistControlIoModels;
            _assistControlIoModels = null;
            RaisePropertyChanged(nameof(AssistControlIoModels));
        }

        public IEnumerable<IIoParameterModel> AssistControlIoModels
        {
            get
            {
                if (_assistControlIoModels != null)
                {
                    return _assistControlIoModels;
                }

                // Each I/O field and direction with the condition for listing it: assist N's run
                // output needs at least N starters, and its ready and running inputs also need the
                // assist control mode value to equal one. Example: count 2 with mode 0 lists only
                // the run outputs of assists 1 and 2; with mode 1 it lists all six entries of
                // assists 1 and 2.
                var inputsAndOutputs = new Dictionary<Tuple<AssistControlIoField, IoDirection>, Func<bool>>()
                {
                   // Assist1
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist1RunOutput, IoDirection.Output),
                        () =>  NumberOfSoftStartersInThisSystem >= 1},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist1ReadyInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 1&&_assistControlModeParameter?.Value == Decimal.One},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist1RunningInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 1&&_assistControlModeParameter?.Value == Decimal.One},
                   //Assist2
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist2RunOutput, IoDirection.Output),
                        () =>  NumberOfSoftStartersInThisSystem >= 2},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist2ReadyInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 2&&_assistControlModeParameter?.Value == Decimal.One},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist2RunningInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 2&&_assistControlModeParameter?.Value == Decimal.One},
                   //Assist3
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist3RunOutput, IoDirection.Output),
                        () =>  NumberOfSoftStartersInThisSystem >= 3},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist3ReadyInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 3&&_assistControlModeParameter?.Value == Decimal.One},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist3RunningInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 3&&_assistControlModeParameter?.Value == Decimal.One},
                   //Assist4
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist4RunOutput, IoDirection.Output),
                        () =>  NumberOfSoftStartersInThisSystem >= 4},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist4ReadyInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 4&&_assistControlModeParameter?.Value == Decimal.One},
                   {new Tuple<AssistControlIoField, IoDirection>(AssistControlIoField.CmdqAssist4RunningInput, IoDirection.Input),
                        () =>  NumberOfSoftStartersInThisSystem >= 4&&_assistControlModeParameter?.Value == Decimal.One}
                };

                var ioModelList = new List<IIoParameterModel>();

                // Conditions are checked now, against the current count and mode; only the entries
                // whose condition holds are built, all as digital I/O.
                foreach (var kvp in inputsAndOutputs)
                {
                    if (kvp.Value.Invoke())
                    {
                        var ioModel = _ioParameterModelFactory.Build(
                            kvp.Key.Item1,
                            kvp.Key.Item2,
                            IoType.Digital);
                        ioModelList.Add(ioModel);
                    }
                }

                // The previous list is set only by the invalidating handlers, so on the first
                // build it is null.
                _contentModelHelper.ResetAbsentIo(_oldAssistControlIoModels, ioModelList);

                // Cached until the next invalidation.
                return _assistControlIoModels = ioModelList;
            }
        }

        #endregion // Screen2 - Assist Soft Starters Setup

        #region Screen3 - Assist Soft Starter Sequencing

        public IEnumerable<IParameterModel> SequencingModels
        {
            get
            {
                return _sequencingModels ?? (_sequencingModels = _parameterModelFactory.Build<AssistControlSequencingField>().ToList());
            }
        }

        #endregion // Screen3 - Assist Soft Starter Sequencing

        #region Screen4 - Starts per hour setting

        public IEnumerable<IParameterModel> StartsPerHourModels
        {
            get
            {
                return _startsPerHourModels ?? (_startsPerHourModels = _parameterModelFactory.Build<AssistControlStartsPerHourField>().ToList());
            }
        }

        #endregion // Screen4 - Starts per hour setting

        private void SetNumberOfSoftStartersInThisSystem()
        {
            if (_numberOfPumpsParameter != null)
            {
                // 0 gives the maximum, and any other value v gives v - 1: with maximum 4, a value
                // of 3 gives 2 starters, 1 gives none and 0 gives 4.
                NumberOfSoftStartersInThisSystem = _numberOfPumpsParameter.Value.AsLong == 0 ? MaximumNumberOfSoftStartersInThisSystem : _numberOfPumpsParameter.Value.AsLong - 1;
            }
        }

        private void NumberOfPumpsParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(FenveZa.Parameters.IParameter.Value)))
            {
                SetNumberOfSoftStartersInThisSystem();
                RaisePropertyChanged(nameof(NumberOfSoftStartersInThisSystem));
                RaisePropertyChanged(nameof(AssistControlIoModels));
            }
        }

        private void AssistControlModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(FenveZa.Parameters.IParameter.Value)))
            {
                // The mode decides whether the ready and running inputs are listed, so a new mode
                // value invalidates the I/O list.
                _oldAssistControlIoModels = _assistControlIoModels;
                _assistControlIoModels = null;
                RaisePropertyChanged(nameof(AssistControlIoModels));
            }
        }
    }
}
