namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Whether a view needs a live connection, offline data, or works with both.
    /// </summary>
    public enum ViewDataMode
    {
        LiveOnly,
        OfflineOnly,
        Both,
        // Names 091 (parameter compare) and 090 (parameter reference guide) view infos use.
        Offline = OfflineOnly,
        AssociatedObject = Both,
        // The name the block diagrams view (087) uses: parameter data, live or offline.
        Parameter = Both,
        // Names the option homepages (096) check widgets against: live only, and views on the
        // operational cache that show in every online state.
        Online = LiveOnly,
        OperationalCache = Both,
        // Edits go to cached parameter values (111 elevator machine view).
        CachedOffline = Both,
        // The trip log view (121) needs live comms data.
        LiveCommsDevice = LiveOnly,
        // The scope view (FenveZa.Virgo.UI.Views.Scope) shows live or loaded data.
        ConnectedOrOffline = Both,
        // The GT8 ramps (104) edit project-library or device data; the motorised pot (131) edits cached values.
        ProjectLibraryAndDevice = Both,
        Cache = Both,
        // The GT8 motor setup view (166) edits parameters, live or offline.
        ParameterControl = Both,
        // The GT8 feedback view (107) works on parameter data, live or offline.
        Parameters = Both,
        // The GT8 threshold detector (110) edits its settings with or without a connection.
        Toolbox = Both,
        // The GT8 input/output view (144) needs the drive online with read/write parameter access.
        // The GT8 elevator tuning view (122) edits project data, live or offline.
        Project = Both,
        DeviceOnlineAndParameterReadWrite = LiveOnly,
        // Names 101 (LogicFunction) uses.
        CurrentSettingsEnteringCurrentSetting = Both,
        // The drive dashboards (094) leave the data to the views on their tabs.
        Deferred = Both,
        // The drive tools tree (FenveZa.Virgo.Project.Drives) hides views that need a live drive.
        OnlineOnly = LiveOnly,
        // The drive setup view (FenveZa.Connect.Views.Drive.General.DriveSetup), a folder of tools, prefers no data mode.
        None = 3
    }
}
