/*
 * Gives each product an explicit numeric code: drive variants at 0 and 10 to 12, power stages at
 * 20 and 21, option modules mostly in the hundreds, and UserProgram at 9999. UnknownProduct is -1,
 * outside every real code. Because values are set explicitly and not in order, reordering members
 * changes nothing, but a repeated value would make two names equal.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
    public enum ProductCodes
    {
        UnknownProduct = -1,

        Drive = 0,
        DriveBase = 10,
        DriveStd = 11,
        DrivePrem = 12,

        PowerAD = 20,
        PowerLF = 21,

        SI_Encoder = 105,
        SI_UniEncoder = 106,

        SI_FFEthernet = 430,
        SI_EtherCAT = 431,
        SI_PROFINET = 432,
        SI_Ethernet = 433,
        SI_PROFINETV2 = 434,
        EtherCAT = 435,
        EthernetRR = 437,
        SI_BACnetIP = 439,
        SI_ProfinetSR = 440,

        SI_PROFIBUS = 443,
        SI_DeviceNet = 447,
        SI_CANopen = 448,

        MCiV1 = 300,
        MCi210 = 310,
        MCi200 = 311,
        MCi205 = 312,

        MCiV2 = 600,
        MCi210V2 = 313,
        MCi200V2 = 314,
        MCi205V2 = 315,

        SI_IOPlus = 209,
        SI_IOV2 = 212,
        SI_IO24Plus = 108,
        SI_ApplicationsPlus = 304,

        SI_DCP = 308,
        SI_Interbus500k = 404,
        SI_Interbus2M = 414,
        SI_Powerlink = 436,
        SI_VARAN = 438,

        MiS = 500,
        MiS210 = 502,
        MiS250 = 503,

        UserProgram = 9999
    }
}
