namespace FenveZa.Menus
{
  /// <summary>
  /// Enumerates possible menu sub-types
  /// </summary>
  /// <remarks>
  /// This must match the DD enum MenuSubType in MaxEnums.h
  /// </remarks>
  public enum MenuSubType
  {
    /// <summary>
    /// Core drive menu
    /// </summary>
    Core = 0,

    /// <summary>
    /// Application Menu (menu 22)
    /// </summary>
    Applications,

    /// <summary>
    /// Derivative drive menu
    /// </summary>
    Derivative,

    /// <summary>
    /// User Program menu (menu 18)
    /// </summary>
    UserProgram,

    /// <summary>
    /// Option setup menu
    /// </summary>
    OptionSetup,

    /// <summary>
    /// Option application menu
    /// </summary>
    OptionApplication,
    /// <summary>A menu of no particular kind, as the custom menus built from a parameter database.</summary>
    Generic,

    /// <summary>
    /// Menu only shown to administrators
    /// </summary>
    Administrator,

    // The menu kinds device support (FenveZa.DeviceSupport) lays out non-volatile storage and
    // keypad files by.
    Basic = 8,
    Advanced,
    Extended,
    Master,
    Slot,
    WpSlot,
    SlotBasic,
    SlotAdvanced
    ,
    Internal,
    UserSingle,
    UserMultiple
    ,
    // Menu kinds the device commands (FenveZa.Services.Devices.Commands) look for on a drive.
    CommsAndOptions,
    Module,
    // The same drive menu of a slot's module data (its SwVersion) under the name the safety plug-ins (FenveZa.DeviceSupport.Safety) use.
    ModuleData = Module,
    // The same menu under the name the option status views (FenveZa.Virgo.Views.Options.MCiViews) look for.
    Status = Module,
    // The option menus (those of the option in a slot) the database plug-ins (FenveZa.Database.*Plugins) look for.
    Op = Slot,
    MenuV2 = Slot,
    OptionSmart = Slot,
    // The same option menus under the names the device-support plug-ins (FenveZa.DeviceSupport.*Plugins) use.
    ManagementMenu = Slot,
    MMP = Slot,
    // The drive control menu of a slot the autotune (FenveZa.SDK.Extensions.Controls) looks for.
    Control = Module + 1,
    // A menu of IP address parameters (FenveZa.Virgo.Common.DriveControls lists them under slot 0).
    IPAddress,
    // The configurable I/O menu whose destinations the destination conflicts (063) leave out; no menu in the tree's
    // device data has this kind (value chosen, after the others).
    ConfigurableIO
  }
}
