/*
 * Names the kinds of firmware file the tool can tell apart, such as control and power tables,
 * derivative images, option module application images, FPGA images and zip archives. No member has
 * an explicit value, so each is numbered from zero in declaration order. Inserting or moving a
 * member shifts every value after it, which matters wherever these values are stored or compared
 * as numbers.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Options
{
    public enum FileHeaderKey
    {
        /// <summary>
        /// UNKNOWN is zero, the default value of the enum.
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// These three describe a file's presence or packaging rather than a firmware kind.
        /// </summary>
        NOT_REQUIRED,
        FILE_NOT_EXIST,
        ZIP_ARCHIVE,

        CONTROL_TABLE,
        POWER_TABLE,
        DERIVATIVE_IMAGE,
        UT70_PLUS_USER_PROGRAM,

        FILE_SIAPPS_PLUS_LITEV2_SMREG_SYS,
        FILE_UT70PLUS_LITEV2_SMREG_SYS,

        ETHERNET_FF_APPLICATION_IMAGE,

        PRODUCT_FAMILY_GT8,
        PRODUCT_FAMILY_GT8_ARM_IMAGE,
        PRODUCT_FAMILY_GT8_ARM_DERIVATIVE,

        PRODUCT_FAMILY_OLYMPIAN_BASE,
        PRODUCT_FAMILY_OLYMPIAN_STANDARD,
        PRODUCT_FAMILY_OLYMPIAN_PREMIUM,

        MCI_V1_APPLICATION_IMAGE,
        MCI_V2_APPLICATION_IMAGE,
        PROFIBUS_APPLICATION_IMAGE,
        DEVICENET_APPLICATION_IMAGE,
        CANOPEN_APPLICATION_IMAGE,
        IOPLUS_APPLICATION_IMAGE,
        IO24PLUS_APPLICATION_IMAGE,
        ETHERNET_APPLICATION_IMAGE,
        ETHERNET_V2_APPLICATION_IMAGE,
        ETHERCAT_APPLICATION_IMAGE,
        PROFINET_APPLICATION_IMAGE,
        PROFINET_V2_APPLICATION_IMAGE,
        PROFINET_SR_APPLICATION_IMAGE,
        UNI_ENCODER_APPLICATION_IMAGE,
        ENCODER_APPLICATION_IMAGE,

        LF_POWER_IMAGE,
        AD_POWER_IMAGE,

        PRODUCT_ALLIANCE_PREMIUM,

        INTERBUS_APPLICATION_IMAGE,

        POWERLINK_APPLICATION_IMAGE,
        POWERLINK_FPGA_IMAGE,

        HELIUM_USER_IMAGE,
        HELIUM_POWER_IMAGE,

        OLYMPIAN_REFRESH_USER_IMAGE,
        OLYMPIAN_REFRESH_POWER_IMAGE,

        VARAN_APPLICATION_IMAGE,
        VARAN_FPGA_IMAGE,

        SAFETY_APPLICATION_IMAGE,

        BACNETIP_APPLICATION_IMAGE,

        IO_V2_APPLICATION_IMAGE
    }
}
