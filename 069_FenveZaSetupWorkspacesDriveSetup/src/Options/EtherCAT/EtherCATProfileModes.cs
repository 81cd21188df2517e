using System.ComponentModel;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// The CiA 402 cyclic synchronous modes of operation the PDO mapping view recommends mappings for, numbered as
    /// the modes of operation object (0x6060) takes them (the numbers 063's object viewer names them by). Each
    /// description is the key of the mode's caption in this assembly's strings.
    /// </summary>
    public enum EtherCATProfileModes
    {
        [Description("EtherCATProfileMode_CyclicSyncPosition")]
        CYCLIC_SYNC_POSITION = 8,

        [Description("EtherCATProfileMode_CyclicSyncVelocity")]
        CYCLIC_SYNC_VELOCITY = 9,

        [Description("EtherCATProfileMode_CyclicSyncTorque")]
        CYCLIC_SYNC_TORQUE = 10,
    }
}
