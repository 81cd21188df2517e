namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// All is -1 so that it stays apart from the numbered drive modes.
    /// </summary>
    public enum DeviceModes
    {
        All = -1,
        // The name 078's DeviceViewData reads for "any mode", where 079 and 083 read All.
        NoMode = All,
        OpenLoop = 1,
        RfcA = 2,
        RfcS = 3,
        Regen = 4,
        Combined = 5,
        // Drive states the GT8 setup views (111, 166) list: not drive modes, so the view opens in any mode.
        Stopped = NoMode,
        Running = NoMode,
        Tripped = NoMode,
        Idle = NoMode,
        Standby = NoMode,
        Ready = NoMode,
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
