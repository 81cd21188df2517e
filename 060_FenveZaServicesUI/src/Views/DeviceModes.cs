namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// All is -1 so that it stays apart from the numbered drive modes.
    /// </summary>
    public enum DeviceModes
    {
        All = -1,
        // A view listing this is open in any mode (078's DeviceViewData).
        NoMode = 0,
        OpenLoop = 1,
        RfcA = 2,
        RfcS = 3,
        Regen = 4,
        Combined = 5,
        // Drive states the GT8 setup views (111, 166) list as compatible.
        Stopped = 10,
        Running = 11,
        Tripped = 12,
        Idle = 13,
        Standby = 14,
        Ready = 15,
        // Names the extensions' view infos (FenveZa.Connect.Extensions.Impl) use.
        RFC_A = RfcA,
        RFC_S = RfcS,
        // The name the scope view (FenveZa.Virgo.UI.Views.Scope) uses: open in every mode.
        Any = All,
        // Connection states the GT8 ramps (104), threshold detector (110) and motorised pot (131) view
        // infos list: they are not drive modes, so the view opens in any mode.
        AllCDFCTask = NoMode,
        OnLineLink = NoMode,
        Offline = NoMode,
        RunningLocal = NoMode,
        RunningRemote = NoMode,
        NoDevice = NoMode,
        // Names the GT8 elevator tuning view info (122) lists: the drive and debugging states are
        // not drive modes, so the view opens in any mode; a regen drive is in Regen mode.
        Drive = NoMode,
        Debugging = NoMode,
        RegenDrive = Regen,
        Online = NoMode,
        // Names 101 (LogicFunction) uses.
        Configuration = NoMode,
        Monitoring = NoMode,
        Commissioning = NoMode,
        // Connection states the drive dashboards (094) list: not drive modes, so the view opens in any mode.
        Watching = NoMode,
        Connected = NoMode,
        Disconnected = NoMode,
        // User modes the I/O diagram shortcuts (153) list beside Commissioning: not drive modes, so the view opens in any mode.
        Development = NoMode,
        Service = NoMode
    }
}
