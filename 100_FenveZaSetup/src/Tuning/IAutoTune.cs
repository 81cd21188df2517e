namespace FenveZa.Setup.Tuning {

    using FenveZa.Devices;
    using FenveZa.Parameters.Values;
    using FenveZa.Setup.Parameters;
    using FenveZa.Setup.Services.Devices.Proxies;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Auto-tune sequence steps. Most steps take ref ok so the sequence stops on the first failure.
    /// </summary>
    public interface IAutoTuneProxy : IProxy {
        event EventHandler<AutoTuneStatusArgs> AutoTuneStatusChanged;
        /// <summary>
        /// Exposes the drive and control proxies the tune runs through.
        /// </summary>
        IDriveProxy _driveProxy { get; }
        IDriveControlProxy driveControlProxy { get; }
        /// <summary>
        /// Holds the ramp mode saved by ConfigureRampMode, so it can be restored after the tune.
        /// </summary>
        PValue PreviousRampMode { get; set; }
        bool Cancelled { get; set; }
        bool UserProgramDisabled { get; set; }
        IEnumerable<string> GetAutotuneTypes();
        bool CheckDriveCommunications(ref bool ok);
        bool CheckDriveHealthy(ref bool ok);
        void WaitForDriveInactive(ref bool ok);
        bool ConfigureMovementPhasingTestMode(ref bool ok, int value);
        bool GetDriveControl(bool ok, bool runPermit);
        bool ConfigureInertiaTuneSettings(ref bool ok);
        /// <summary>
        /// Starts the chosen test. The next steps wait for it to start and then to finish.
        /// </summary>
        bool InitiateAutoTune(ref bool ok, T_AUTOTUNE tuningTest, bool runForwards = true);
        void WaitForAutoTuneToStart(ref bool ok);
        /// <summary>
        /// failed reports that the tune itself failed, as distinct from a communications failure
        /// reported through ok.
        /// </summary>
        IEnumerable<ParameterNumberAndValue> WaitForAutoTuneToComplete(ref bool ok, ref bool failed, bool cancelled,
            T_AUTOTUNE tuningTest);
        void WaitForDriveDisabled(ref bool ok);
        void NotifyParameterReadOutcome(ref bool ok, bool failed);
        /// <summary>
        /// changed indicates whether ConfigureInertiaTuneSettings altered anything that needs
        /// restoring.
        /// </summary>
        void ResetInertiaTuneSettings(bool changed);
        bool RelinquishDriveControl(bool controlWordEnable);
        void SendStatus(T_AUTOTUNE_STATUS status);
        int GetEnableConditions(ref bool ok);
        bool AutoTuneComplete(ref bool ok);
        bool AutoTuneFailed(ref bool ok);
        bool AutoTuneActive(ref bool ok);
        bool AutoTuneEventHandled();
        int StatusWord(ref bool ok);
        void WriteAutotune(int value);
        /// <summary>
        /// The parameters read back depend on which test was run.
        /// </summary>
        IEnumerable<ParameterNumberAndValue> ReadCalculatedParameters(ref bool ok, T_AUTOTUNE tuningTest);
        IEnumerable<ParameterNumber> GetAutotuneParameters(T_AUTOTUNE tuningTest);
        PValue ConfigureRampMode(ref bool ok);
        List<ParameterNumber> CheckForTunedParameterList(IDevice device, T_AUTOTUNE tuningTest);
        PValue GetControlWordEnable();
        bool DeviceHasSTO(IDevice device);
    }
    /// <summary>
    /// These are the tuning tests that are available.
    /// </summary>
    public enum T_AUTOTUNE { STATIONARY = 1, ROTATING = 2, INERTIA_1 = 3, INERTIA_2 = 4, FULL_STATIONARY = 5,
        // The names the GT8 autotune proxy (068) uses; its autotune type list is Stationary, Rotating,
        // Inertia (oscillating), Inertia (ramped), Full stationary, in the order of the numbers above.
        STATIONARY_TUNE = STATIONARY, ROTATING_TUNE = ROTATING, OSCILLATING_LOAD_TUNE = INERTIA_1,
        FULL_STATIONARY_TUNE = FULL_STATIONARY,
        // Not in that list; its number is not known from the code.
        SPIN_START_TUNE = 6,
        // The names the auto-tune control (067) uses. It takes a type's place in the proxy's list as its number
        // (0 when none is chosen), and its preselection indices and inertia filter follow that list.
        NOT_SPECIFIED = 0, T_AUTO_STATIONARY_VECTORS_tABCBD510 = STATIONARY, T_AUTO_ROTATING_VECTORS_tABCBD510 = ROTATING,
        ROTATING_STATOR_RESISTANCE = STATIONARY, STATIONARY_NORMAL = ROTATING, STATIONARY_REDUCED = FULL_STATIONARY,
        T_ALT_INERTIA_3 = INERTIA_1, T_ALT_INERTIA_4_5 = INERTIA_2, INERTIA_LOAD_MOMENT_OF_INERTIA = INERTIA_1,
        INERTIA_INERTIA_ESTIMATE = INERTIA_2, MechanicalLoad = INERTIA_1, Combined = INERTIA_2,
        // The moving-shaft phasing test: not in the GT8 list; its number is not known from the code.
        MovementPhasing = 7, T_ALT_MOV_SHAFT_3 = MovementPhasing };
    /// <summary>
    /// Values follow declaration order starting at zero, so reordering or inserting entries changes
    /// every later value.
    /// </summary>
    public enum T_AUTOTUNE_STATUS {
        ERROR_CONSTRUCTION_OBJECTS_NULL,
        ERROR_NO_EVENT,
        ERROR_DRIVE_MUST_BE_HEALTHY_TO_AUTOTUNE,
        STAGE_AUTOTUNE_INITIATED,
        ERROR_UNABLE_TO_COMMUNICATE_WITH_DRIVE,
        ERROR_UNABLE_TO_GET_CONTROL_OF_DRIVE,
        ERROR_UNABLE_TO_STOP_USER_PROGRAM,
        ERROR_UNABLE_TO_READ_AUTOTUNE_VALUES,
        STAGE_AUTOTUNE_COMPLETE,
        STAGE_AUTOTUNE_FAILED,
        STAGE_AUTOTUNE_IN_PROGRESS,
        STAGE_AUTOTUNE_CANCELLED,
        STAGE_WAITING_FOR_AUTOTUNE_TO_START,
        STAGE_WAITING_FOR_DRIVE_TO_BE_INACTIVE,
        STAGE_WAITING_FOR_DRIVE_HARDWARE_DISABLE,
        STAGE_WAITING_FOR_RUN_PERMIT_ENABLE,
        // The names the autotune proxies (068) report the stages above under.
        Failed = STAGE_AUTOTUNE_FAILED,
        DriveNotHealthy = ERROR_DRIVE_MUST_BE_HEALTHY_TO_AUTOTUNE,
        NotRequestingDriveControl = ERROR_UNABLE_TO_GET_CONTROL_OF_DRIVE,
        WaitingForDriveDisable = STAGE_WAITING_FOR_DRIVE_HARDWARE_DISABLE,
        AutoTuneFailed = STAGE_AUTOTUNE_FAILED,
        ParameterReadFailed = ERROR_UNABLE_TO_READ_AUTOTUNE_VALUES,
        Complete = STAGE_AUTOTUNE_COMPLETE,
        FAILED = STAGE_AUTOTUNE_FAILED,
        STARTUP_FAILED = STAGE_AUTOTUNE_FAILED,
        STARTED = STAGE_AUTOTUNE_INITIATED,
        RUNNING = STAGE_AUTOTUNE_IN_PROGRESS,
        TARGET_REACHED = STAGE_AUTOTUNE_IN_PROGRESS,
        WAITING_FOR_PHASE_TO_STOP = STAGE_WAITING_FOR_DRIVE_TO_BE_INACTIVE,
        WAITING_FOR_PHASING_TEST_TO_FINISH = STAGE_AUTOTUNE_IN_PROGRESS,
        // The auto-tune control (067) names the stages above in its own words.
        E_INVALID_INPUT_ARGUMENT = ERROR_CONSTRUCTION_OBJECTS_NULL, E_TIMEOUT = ERROR_DRIVE_MUST_BE_HEALTHY_TO_AUTOTUNE,
        E_UPDATING = STAGE_AUTOTUNE_INITIATED, E_COMMS_FAILURE = ERROR_UNABLE_TO_COMMUNICATE_WITH_DRIVE,
        E_UNABLE_TO_COMPLETE_FIXED_BOOST = ERROR_UNABLE_TO_GET_CONTROL_OF_DRIVE, E_STOP_USER_PROGRAM = ERROR_UNABLE_TO_STOP_USER_PROGRAM,
        E_READING_AUTOTUNE_VALUES = ERROR_UNABLE_TO_READ_AUTOTUNE_VALUES, E_COMPLETE_SUCCESS = STAGE_AUTOTUNE_COMPLETE,
        E_COMPLETE_FAIL = STAGE_AUTOTUNE_FAILED, E_IN_PROGRESS = STAGE_AUTOTUNE_IN_PROGRESS, E_CANCELLED = STAGE_AUTOTUNE_CANCELLED,
        Cancelled = STAGE_AUTOTUNE_CANCELLED, E_STOPPING_USER_PROGRAM = STAGE_WAITING_FOR_AUTOTUNE_TO_START,
        E_DRIVE_DISABLE = STAGE_WAITING_FOR_DRIVE_TO_BE_INACTIVE, E_DRIVE_ENABLE = STAGE_WAITING_FOR_DRIVE_HARDWARE_DISABLE,
        E_RUN_ENABLE = STAGE_WAITING_FOR_RUN_PERMIT_ENABLE,
        // Sent by the auto-tune control (067) when the connection drops during a tune.
        Cancelling = STAGE_WAITING_FOR_RUN_PERMIT_ENABLE + 1
    }
}
