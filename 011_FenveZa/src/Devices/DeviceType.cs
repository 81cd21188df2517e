namespace FenveZa.Devices
{
    /// <summary>
    /// The kind of device. Drive and Option match the type part (bits 16 up) of a product ID, see Products.GetDeviceType.
    /// </summary>
    public enum DeviceType
    {
        Unknown = -1,
        Drive = 0,
        Option = 1,
        // The name 176's raw parameter files give an option in a slot, which a parameter file adds as an option.
        SlotOption = Option,
        ControlModule = 3,
        PowerModule,
        PowerStructure,
        Inverter,
        HighPerformanceDrive,
        SiDrive,
        /// <summary>A parameter file standing in for a device.</summary>
        ParameterFile = 10,
        /// <summary>No device, as for slot items of the database.</summary>
        None
        ,
        // A PLC module (device support, FenveZa.DeviceSupport).
        Plc
        ,
        // A virtual device (not in a slot); the parameter listings (FenveZa.Virgo.Common.DriveControls) give its parameters slot 0.
        Virtual
        ,
        // A motor (the media card manager view, FenveZa.Connect.Views.MediaCard, is not offered for one).
        Motor
        ,
        // The name device support (FenveZa.DeviceSupport) uses for a drive.
        Device = Drive,
        /// <summary>The name the device manager (046) uses for a drive product.</summary>
        Product = Drive,
        /// <summary>The name 015's Ethernet address editor uses for a drive's inverter.</summary>
        DefaultInverter = Inverter,
        // Names 091's compare helper uses.
        drive = Drive,
        option = Option,
        // Names the option homepages (FenveZa.Virgo.Views.Options.*) export under for their module: an option, as 094's
        // finder offers only options' homepages and 157 exports the MCi210 homepage under (DeviceType)1.
        SERVO = Option,
        UnifiedDrive = Option,
        ProjectDevice = Option,
        /// <summary>The name the project dashboard (093) gives a slot with no device.</summary>
        Unspecified = Unknown,
        /// <summary>The name 065's parameter listing gives the drive itself (captioned "Drive").</summary>
        TopLevel = Drive,
        /// <summary>The name the UniM rename dialog (120) gives a drive it can name.</summary>
        Local = Drive,
        // Names the drive name validator and Ethernet dialog (FenveZa.Virgo.Project.Drives) use.
        DEVICE_DRIVE = Drive,
        ESP = 15,
        // Names the drive dashboards (094) give the drive tab and a slot tab.
        DRIVE = Drive,
        UnknownDevice = Unknown,
        // Names the drive homepages (FenveZa.Virgo.Views.GT8.ProjectHomepage) export under and give their SupportedDevice
        // family as: a GT8 drive, the Helium family (Products.HeliumFamily = 2), and a composite device. The Helium
        // homepage exports under Undefined: 094's finder offers drives' homepages only, so it is the drive.
        Gt8 = Drive,
        Helium = 2,
        Undefined = Drive,
        Compositor = 20,
        // The name the AOI guided setup (145) uses for a module in a slot.
        OptionModule = Option
    }
}
