/*
 * Named constants for native DLL, database and firmware versions, menu and tunnel command codes
 * and product models. Version values are decimal digit groups that mirror the member names, so
 * V01_03 is 01 03 00 00. A leading zero does not make a C# literal octal, so it equals 1030000.
 * ProductVersion values have gaps, so don't treat them as a continuous range.
 */
namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Enums
{
    public enum DLLVersion
    {
        INVALID = 0,
        V01_03 = 01030000,
        DEBUG = 99999999
    }

    public enum DatabaseVersion
    {
        v1_4 = 01040000,
        v1_5 = 01050000,
        v1_6 = 01060000,
        v1_7 = 01070000
    }

    public enum FirmwareVersion
    {
        V01_03 = 01030000
    }
    public enum MenuCommandCode
    {
        None = 0,
        RequestFactoryReset = 0x0071,
        ConfirmFactoryReset = 0x0072,
        StopMSFEvaluation = 0x0073,
        ConfirmStopMSFEvaluation = 0x0074
    }

    public enum ProductVersion
    {
        // 700 family
        M700 = 1,
        M701 = 2,
        M702 = 3,
        // 600 family
        M600 = 5,
        // HS family
        HS70 = 12,
        HS71 = 13,
        HS72 = 14,
        // 750 family
        M753 = 15,
        M751 = 16,
        M750 = 17
    }

    public enum TunnelCommandCode
    {
        Null = 0,
        VerifyIdentity = 1,
        Login = 2,
        Logout = 3,
        IdleToOperation = 4,
        ChangeLogin = 5,
        Testing = 6,
        GetConfigurationChecksum = 7
    }
}
