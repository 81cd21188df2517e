namespace FenveZa.Setup.Services.Devices.Proxies {

    /// <summary>
    /// Contract for taking drive control from the tool and handing it back, with the control flags
    /// it keeps.
    /// </summary>
    public interface IDriveControlProxy : IProxy {
        IDriveProxy DriveProxy { get; set;}
        bool HasDriveControl { get; set;}
        bool UserProgramDisabled { get; set;}
        bool EtherCATControlDisabled { get; set;}
        /// <summary>
        /// Takes ok by value, so a caller can pass the earlier outcome in. The nullable flag allows
        /// leaving the run permit unspecified.
        /// </summary>
        bool GetDriveControl(bool ok, bool? runPermit);
        bool RelinquishDriveControl(bool controlWordEnable);
        /// <summary>
        /// Starts the autotune written to the drive, running forwards or in reverse.
        /// </summary>
        bool TriggerAutoTune(bool runForwards);
    }
}
