/*
 * Builds the drive overview section that lists why a drive is not enabled or not running. It reads
 * two bitmask parameters, and on each Value change rebuilds the unmet enable or run conditions. It
 * then updates HasEnable and HasRun, picks ActiveCondition and raises a Header change. Dispose
 * removes both subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using FenveZa.Common.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Resources.Common.Strings;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal.DriveOverview
{
    class DriveEnableSection : DriveOverviewSectionBase
    {
        /// <summary>
        /// Re-entrancy flag for InternalCheckEnableConditions; a call arriving while a rebuild runs
        /// is dropped rather than queued.
        /// </summary>
        bool _checkingConditions;
        bool _hasEnable;
        bool _hasRun;
        ConditionBase _activeCondition;

        /// <summary>
        /// Device parameter names looked up in the constructor; bit 0 of the sequencer inputs word
        /// means the drive is enabled.
        /// </summary>
        const string SequencerStateName = "SeqStateMachineInputs";
        const string EnableConditionsName = "EnableConditions";
        const int DriveEnabledBit = 0;

        /// <summary>
        /// Computed on each read, so the Header change raised after each rebuild is what makes
        /// bound views fetch the new text.
        /// </summary>
        public override object Header => GetHeader();

        public override int Index => 1000;


        /// <summary>
        /// Gets the waiting enable conditions to show in the UI
        /// </summary>
        public ObservableCollection<ConditionBase> EnableConditions { get; } = new ObservableCollection<ConditionBase>();

        /// <summary>
        /// Gets the waiting run conditions to show in the UI
        /// </summary>
        public ObservableCollection<ConditionBase> RunConditions { get; } = new ObservableCollection<ConditionBase>();

        /// <summary>
        /// Parameter holding the enable conditions bitmask
        /// </summary>
        public IParameter EnableConditionsParameter { get; }

        /// <summary>
        /// Parameter holding the sequencer state machine inputs bitmask
        /// </summary>
        public IParameter SeqStateMachineInputsParameter { get; }

        public ConditionBase ActiveCondition
        {
            get => _activeCondition;
            private set
            {
                if (Equals(value, _activeCondition)) return;
                _activeCondition = value;
                OnPropertyChanged(nameof(ActiveCondition));
            }
        }

        public bool HasEnable
        {
            get => _hasEnable;
            private set
            {
                if (value == _hasEnable) return;
                _hasEnable = value;
                OnPropertyChanged(nameof(HasEnable));
            }
        }
        public bool HasRun
        {
            get => _hasRun;
            private set
            {
                if (value == _hasRun) return;
                _hasRun = value;
                OnPropertyChanged(nameof(HasRun));
            }
        }

        public DriveEnableSection(IToolInfo parentToolInfo) : base(parentToolInfo)
        {
            // Either lookup may give null; every later use checks for it, and a null parameter
            // contributes no conditions.
            EnableConditionsParameter = parentToolInfo.WorkspaceDrive.Device.Parameter(EnableConditionsName);
            SeqStateMachineInputsParameter = parentToolInfo.WorkspaceDrive.Device.Parameter(SequencerStateName);
            if (EnableConditionsParameter != null)
                EnableConditionsParameter.PropertyChanged += OnParameterPropertyChanged;

            if (SeqStateMachineInputsParameter != null)
                SeqStateMachineInputsParameter.PropertyChanged += OnParameterPropertyChanged;

            // Initial evaluation; when a synchronization context is present it is posted, so the
            // lists are still empty when the constructor returns.
            CheckEnableConditions();
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IParameter.Value))
                CheckEnableConditions();
        }

        /// <summary>
        /// Order matters: offline shows the shared Unavailable string, then waiting for enable
        /// takes precedence over waiting for run. A null device gives an empty header; a null drive
        /// also logs a warning.
        /// </summary>
        private string GetHeader()
        {
            if (WorkspaceDrive != null)
            {
                if (WorkspaceDrive.Device != null)
                {
                    if (WorkspaceDrive.Device.OnlineState == OnlineState.Offline)
                        return CommonStringsToStringConverter.GetString(CommonStrings.Unavailable);

                    if (!HasEnable)
                        return SR.DriveEnableSectionHeader_WaitingEnable;

                    if (!HasRun)
                        return SR.DriveEnableSectionHeader_WaitingRun;

                    return SR.DriveEnableSectionHeaderActive;
                }
            }
            else
                Logger.Warn("GUARDED NULLREF - Workspace Drive was null (DriveEnableSection.GetHeader)");

            return string.Empty;
        }

        private void SetActiveCondition()
        {
            // Any state other than Connected clears the active condition, even if unmet conditions
            // are listed.
            if (ParentToolInfo?.WorkspaceDrive?.Device?.OnlineState == OnlineState.Connected)
            {
                if (!HasEnable)
                    ActiveCondition = EnableConditions.FirstOrDefault();
                else if (!HasRun)
                    ActiveCondition = RunConditions.FirstOrDefault();
                else
                    ActiveCondition = null;
            }
            else
                ActiveCondition = null;
        }

        /// <summary>
        /// Posting to the caller's context moves list changes onto that context's thread; without
        /// one, the rebuild runs inline on the thread that raised the change.
        /// </summary>
        private void CheckEnableConditions()
        {
            var syncContext = SynchronizationContext.Current;
            if (syncContext != null)
                syncContext.Post(o => InternalCheckEnableConditions(), null);
            else
                InternalCheckEnableConditions();
        }

        private void InternalCheckEnableConditions()
        {
            if (_checkingConditions)
                return;

            _checkingConditions = true;

            // Enable conditions are rebuilt from scratch on every pass; run conditions are cleared
            // only inside CheckRunConditions.
            EnableConditions.Clear();

            var hasEnable = false;
            var hasRun = false;

            if (SeqStateMachineInputsParameter != null)
            {
                // When the enabled bit is set, the enable word is not examined and only run
                // conditions are evaluated.
                hasEnable = ConditionBase.GetBit(SeqStateMachineInputsParameter.Value.AsInt, DriveEnabledBit);
            }

            if (!hasEnable)
            {
                if (EnableConditionsParameter != null)
                {
                    var enableBitmask = EnableConditionsParameter.Value;

                    // A value equal to the parameter's default adds no conditions, so hasEnable
                    // becomes true while hasRun stays false.
                    if (enableBitmask != EnableConditionsParameter.Default)
                    {
                        // Iterate each bit from the enable conditions
                        for (int word = 0; word <= 13; word++)
                        {
                            // Bit 3 is inverted: it is listed when set, every other bit when
                            // clear. Example: a word with bits 0 to 13 all set except bit 5 lists
                            // bits 3 and 5.
                            var gotBit = word != 3;

                            if (ConditionBase.GetBit(enableBitmask.AsInt, word) == gotBit) continue;

                            EnableConditions.Add(new DriveEnableCondition(word, WorkspaceDrive));
                        }
                    }

                    // With a null enable parameter this line is skipped, and hasEnable stays false
                    // with an empty list.
                    hasEnable = !EnableConditions.Any();
                }
            }
            else
                hasRun = CheckRunConditions();

            HasEnable = hasEnable;
            HasRun = hasRun;

            SetActiveCondition();

            // Force header refresh
            OnPropertyChanged(nameof(Header));

            _checkingConditions = false;
        }

        /// <summary>
        /// Adds a DriveRunCondition for each of bits 0 to 5 that is not met. Returns true only when
        /// none was added, including when the word equals its default or the parameter is null.
        /// </summary>
        private bool CheckRunConditions()
        {
            // Cleanup
            RunConditions.Clear();

            if (SeqStateMachineInputsParameter != null)
            {
                var value = SeqStateMachineInputsParameter.Value;
                if (value != SeqStateMachineInputsParameter.Default)
                {
                    // Iterate each bit from the Run conditions
                    for (int word = 0; word <= 5; word++)
                    {
                        var cond = new DriveRunCondition(word, value.AsInt);
                        if (!cond.ConditionMet)
                            RunConditions.Add(cond);
                    }
                }
            }
            return !RunConditions.Any();
        }

        /// <summary>
        /// Unsubscribes from both parameters; while subscribed, the parameters hold a reference to
        /// this section and keep triggering rebuilds.
        /// </summary>
        public override void Dispose()
        {
            if (EnableConditionsParameter != null)
                EnableConditionsParameter.PropertyChanged -= OnParameterPropertyChanged;

            if (SeqStateMachineInputsParameter != null)
                SeqStateMachineInputsParameter.PropertyChanged -= OnParameterPropertyChanged;

        }
    }
}
