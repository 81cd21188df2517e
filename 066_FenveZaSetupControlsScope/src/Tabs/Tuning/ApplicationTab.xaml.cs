/*
 * Builds the application setup tab for a drive: a group of four device parameters and a
 * Normal/Reverse motor direction choice. Changing the direction rewrites the phase-sequence,
 * feedback-reverse and phase-angle parameters and schedules a drive reset. After building the
 * models, the constructor starts monitoring two parameters. The first is the sequencer input at
 * block 6, parameter 11, whose bit 0 drives DriveNotEnabled. The second is
 * ReverseOutputPhaseSequence, whose changes keep the direction choice in step with the device.
 * Dispose stops that monitoring and detaches the handlers before the base class releases its own
 * subscriptions.
 */
using System.ComponentModel;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models;
using FenveZa.Setup.Controls.Scope.Properties;

namespace FenveZa.Setup.Controls.Scope.Tabs.Tuning
{
    using Parameters = FenveZa.Parameters;
    using Common = FenveZa.Common;
    using Devices = FenveZa.Devices;

    /// <summary>
    /// Interaction logic for ApplicationTab.xaml
    /// </summary>
    public partial class ApplicationTab : TuningTabBase
    {
        /// <summary>
        /// Block/parameter pairs that Build adds to SettingsGroup in this order.
        /// </summary>
        private static readonly (int block, int parameter)[] ApplicationPars =
        {
            ( 4, 7),
            ( 6, 1),
            ( 2, 4),
            ( 6, 8),

        };

        private GroupModel _settingsGroup;
        public GroupModel SettingsGroup
        {
            get
            {
                return _settingsGroup;
            }
            private set
            {
                if (Equals(value, _settingsGroup))
                {
                    return;
                }
                _settingsGroup = value;
                OnPropertyChanged();
            }
        }

        private ComboMultiChoiceModel _changeMotorDirectionQuestion;
        public ComboMultiChoiceModel ChangeMotorDirectionQuestion
        {
            get
            {
                return _changeMotorDirectionQuestion;
            }
            private set
            {
                if (Equals(value, _changeMotorDirectionQuestion))
                {
                    return;
                }
                _changeMotorDirectionQuestion = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Build must run before StartMonitoring, because the reverse-phase handler writes into
        /// ChangeMotorDirectionQuestion.
        /// </summary>
        public ApplicationTab(Devices.IDevice device) : base(device)
        {
            Header = SR.ApplicationTab_Caption;
            InitializeComponent();
            Build();
            StartMonitoring();
        }

        /// <summary>
        /// Any nonzero value counts as reversed; a missing parameter reads as 0, which means
        /// normal.
        /// </summary>
        private bool IsMotorReversed =>  (Device.Parameter("ReverseOutputPhaseSequence")?.GetValue().AsInt ?? 0) != 0;

        private void StartMonitoring()
        {
            var sequencerInput = Device.Parameter(6,11);
            if (sequencerInput != null)
            {
                sequencerInput.SetMonitoring(this, true);
                sequencerInput.PropertyChanged += SequencerInput_PropertyChanged ;
            }

            // Sets the initial enable state before any change event arrives.
            UpdateFinalEnableState();
            var ReversePhase = Device.Parameter("ReverseOutputPhaseSequence");
            if (ReversePhase != null)
            {
                ReversePhase.SetMonitoring(this, true);
                ReversePhase.PropertyChanged += RevPhase_PropertyChanged;
            }
        }

        private void StopMonitoring()
        {
            var sequencerInput = Device.Parameter(6,11);
            if (sequencerInput != null)
            {
                sequencerInput.SetMonitoring(this, false);
                sequencerInput.PropertyChanged -= SequencerInput_PropertyChanged;
            }
            
            UpdateFinalEnableState();
            var rev = Device.Parameter("ReverseOutputPhaseSequence");
            if (rev != null)
            {
                rev.SetMonitoring(this, false);
                rev.PropertyChanged -= RevPhase_PropertyChanged;
            }
        }

        /// <summary>
        /// Bound inverse of the cached enable flag, refreshed only through UpdateFinalEnableState.
        /// </summary>
        public bool DriveNotEnabled => !_finalEnable;

        private bool _finalEnable = false;

        private void UpdateFinalEnableState()
        {
            if (Device.OnlineState == Common.Devices.OnlineState.Online)
            {
                var sequencerInput = Device.Parameter(6,11);
                if (sequencerInput != null)
                {
                    var inputs = sequencerInput.Value.AsInt;
                    // Only bit 0 of the sequencer inputs matters. A value of 5 (binary 101) means
                    // enabled, so DriveNotEnabled is false; 4 (binary 100) means not enabled.
                    _finalEnable = (inputs & 0x1) == 0x1;
                }
                else
                {
                    _finalEnable = false;
                }
            }
            else
            {
                // Being offline and having no sequencer parameter both read as not enabled.
                _finalEnable = false;
            }

            // Raised on every call, even when the flag did not change.
            OnPropertyChanged(nameof(DriveNotEnabled));
        }

        private void SequencerInput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
             if (e.PropertyName == nameof(Parameters.IParameter.Value))
             {
                 UpdateFinalEnableState();
             }
        }

        private void RevPhase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
            if (e.PropertyName == nameof(Parameters.IParameter.Value))
            {
                // Mirrors a device-side change of the phase sequence into the displayed choice.
                ChangeMotorDirectionQuestion.Selected = IsMotorReversed ? SR.ApplicationTab_MotorDirection_Reverse : SR.ApplicationTab_MotorDirection_Normal;
            }
        }

        public override void Dispose()
        {
            // Detaches this tab's handlers and monitoring before the base class removes its device
            // subscriptions.
            StopMonitoring();
            base.Dispose();
        }

        private void ReversePhaseAngle(Parameters.IParameter positionFeedbackPhaseAngleParameter)
        {
            // Reflects the angle about 360 degrees: 90 becomes 270 and 270 becomes 90, so applying
            // it twice restores the original.
            var angle = positionFeedbackPhaseAngleParameter.GetValue().AsDouble;
            angle = 360 - angle;
           
            positionFeedbackPhaseAngleParameter.SetValue(new  Parameters.Values.PValue(angle , positionFeedbackPhaseAngleParameter.Precision));
        }

        private void ResetDrive()
        {
            // The online check happens only when the reset is scheduled; the reset itself runs two
            // seconds later with no fresh check.
            if (Device.OnlineState == Common.Devices.OnlineState.Online)
            {
                Common.Utils.DeferredAction.Create(() =>
                {
                    Device.Reset();
                }).Defer(System.TimeSpan.FromSeconds(2));
            }
        }

        private void Build()
        {
            SettingsGroup = new GroupModel(SR.ApplicationTab_SetupGroup_Caption);

            foreach (var (block, parameter) in ApplicationPars)
            {
                ParameterCaptionOverrides.AddParameter(SettingsGroup, Device, block, parameter);
            }

            // The initial selection comes from the device's current phase sequence.
            ChangeMotorDirectionQuestion = new ComboMultiChoiceModel(
                SR.ApplicationTab_MotorDirection, 
                new []
                {
                    SR.ApplicationTab_MotorDirection_Normal, 
                    SR.ApplicationTab_MotorDirection_Reverse,
                },
                IsMotorReversed ? 
                    SR.ApplicationTab_MotorDirection_Reverse : 
                    SR.ApplicationTab_MotorDirection_Normal,
                selection =>
                {
                    var reverseOutputPhaseSequence = Device.Parameter("ReverseOutputPhaseSequence");
                    var p1FeedbackReverse = Device.Parameter("P1FeedbackReverse");
                    var posFbckPhaseAngle = Device.Parameter("PosFbckPhaseAngle");
                    // If any of the three parameters is missing, changing the choice leaves the
                    // device untouched.
                    if (reverseOutputPhaseSequence != null 
                        && p1FeedbackReverse != null 
                        && posFbckPhaseAngle != null)
                    {
                        // The selection is matched by its string form against the localized
                        // captions; any other value does nothing.
                        if (selection?.ToString() == SR.ApplicationTab_MotorDirection_Normal)
                        {
                            // Writes happen only when the sequence actually changes. Reselecting
                            // the current direction therefore neither reflects the angle nor
                            // resets the drive.
                            if (reverseOutputPhaseSequence.GetValue().AsInt != 0)
                            {
                                reverseOutputPhaseSequence.SetValue((Parameters.Values.PValue)0m);
                                // Sensorless drives keep their feedback-reverse setting, while the
                                // phase sequence and angle still change.
                                if (!Device.IsSensorless())
                                {
                                    p1FeedbackReverse.SetValue((Parameters.Values.PValue)0m);
                                }
                                ReversePhaseAngle(posFbckPhaseAngle);
                                ResetDrive();
                            }
                        }
                        else if (selection?.ToString() == SR.ApplicationTab_MotorDirection_Reverse)
                        {
                            // Mirrors the normal branch with target value 1. Both branches apply
                            // the same angle reflection, so switching back and forth returns the
                            // angle to its start.
                            if (reverseOutputPhaseSequence.GetValue().AsInt != 1)
                            {
                                reverseOutputPhaseSequence.SetValue((Parameters.Values.PValue)1m);
                                if (!Device.IsSensorless())
                                {
                                    p1FeedbackReverse.SetValue((Parameters.Values.PValue)1m);
                                }
                                ReversePhaseAngle(posFbckPhaseAngle);
                                ResetDrive();
                            }
                        }
                    }
                });
        }
    }
}
