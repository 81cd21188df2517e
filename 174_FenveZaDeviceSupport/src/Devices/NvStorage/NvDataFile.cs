/*
 * Defines enums for non-volatile data: a compatibility flag set, an integrity state and numbered
 * file identifiers.
 */
using System;

namespace FenveZa.DeviceSupport.Devices.NvStorage
{
    /// <summary>
    /// Values 1, 2 and 4 combine as bits, and every value from 128 up has the 128 bit set, so (x
    /// &amp; Incompatible) != 0 finds any of them. The low bits overlap, though:
    /// HasFlag(RatingDifferent) is also true for 129, 131 and 133.
    /// </summary>
    [Flags]
    public enum NvDataCompatibility
    {
        //Compatible
        Match = 0,
        RatingDifferent = 1,
        DatabaseVersionDifferent = 2,
        TargetParameterDataInError = 4,

        //Incompatible
        Incompatible = 128,
        ProductDifferent = 129,
        DerivativeDifferent = 130,
        DatabaseFormatIncompatible = 131,
        DatabaseVersionIncompatible = 132,
        DataCorrupt = 133,
    }

    public enum NvDataIntegrity
    {
        Ok,
        Corrupt,
        CorruptButIdentityValid,
    }

    public enum NvFileIdentifiers
    {
        None = 0,
        Identification = 1,

        PowerDown32Bit = 2,
        PowerDown16Bit = 3,
        PowerDown8Bit = 4,
        PowerDown1Bit = 5,
        UserSave32Bit = 6,
        UserSave16Bit = 7,
        UserSave8Bit = 8,
        UserSave1Bit = 9,

        PowerDownBackup32Bit = 10,
        PowerDownBackup16Bit = 11,
        PowerDownBackup8Bit = 12,
        PowerDownBackup1Bit = 13,
        UserSaveBackup32Bit = 14,
        UserSaveBackup16Bit = 15,
        UserSaveBackup8Bit = 16,
        UserSaveBackup1Bit = 17,

        PowerDown1BitCompressed = 18,
        UserSave1BitCompressed = 19,

        PowerDownBackup1BitCompressed = 20,
        UserSaveBackup1BitCompressed = 21,
    }
}
