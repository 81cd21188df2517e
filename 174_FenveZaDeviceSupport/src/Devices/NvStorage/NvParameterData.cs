using System;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.EndianExtensions;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.ExtensionMethods;
using FenveZa.Parameters.Memory;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using NLog;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Devices.NvStorage
{
    /// <summary>
    /// Class that can break down a block of NV parameter memory and then build one up again. This builds
    /// a picture of the data from the individual files, and then re-creates the original buffer when
    /// needed.
    /// </summary>
    public class NvParameterData
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private const int DatabaseSchemaVersion = 30;

        private List<NvFileIdentifiers> _fileOrder;

        private NvParameterData()
        {}

        /// <summary>
        /// Is this NVDATA in the original format which had fixed fields? If not, it is built up with an arbitrary file
        /// system.
        /// </summary>
        public bool IsLegacyFormat => DatabaseFormat == DatabaseSchemaVersion;

        public int DatabaseFormat { get; set; }

        public int FrameSize { get; set; }

        public decimal NormalDutyCurrentRating { get; set; }

        public decimal FullScaleCurrentRating { get; set; }

        public int FamilyId { get; set; } = 2;

        public int DerivativeId { get; set; }

        public int DatabaseVersion { get; set; } = 266;

        private NvRamData PowerDownSave { get; set; } = new NvRamData();

        private NvRamData UserSave { get; set; } = new NvRamData();

        private NvRamData PowerDownSaveBackup { get; set; } = new NvRamData();

        private NvRamData UserSaveBackup { get; set; } = new NvRamData();

        public int VoltageCode { get; set; }
        public int InputPhases { get; set; }
        public int DefaultsLastLoaded { get; set; }
        public int ActualVoltage => VoltageCodeToVoltage(VoltageCode);
        public decimal HeavyDutyCurrentRating { get; set; }
        public uint ModelCode { get; set; }
        public int DriveMode { get; set; }
        public int[] OptionIds { get; set; }

        /// <summary>
        /// Get the integrity of the current data
        /// </summary>
        public NvDataIntegrity Integrity { get; private set; }

        /// <summary>
        /// Get the order that files were added in. Note that this order isn't guaranteed to be the same
        /// as the order they'll be written in, so comparing them is not guaranteed to give a result.
        /// </summary>
        public IReadOnlyCollection<NvFileIdentifiers> FileOrder => _fileOrder?.AsReadOnly();

        /// <summary>
        /// Create an NvParameterData object from a block of data
        /// </summary>
        /// <param name="data">Data to use</param>
        /// <returns>NvParameterData with contents built from the supplied data</returns>
        public static NvParameterData FromData(byte[] data)
        {
            if (data == null || data.Length < 8)
            {
                return null;
            }

            var pd = new NvParameterData
            {
                _fileOrder = new List<NvFileIdentifiers>(),
                Integrity = NvDataIntegrity.Corrupt
            };

            #region process each file

            var corruptFound = false;
            var identifPresent = false;

            var pos = 0;

            Log.Info("Decoding NV data. Total data length={0}", data.Length);

            while (pos < data.Length)
            {
                // get header
                var id = (NvFileIdentifiers)data[pos++];
                if (id == NvFileIdentifiers.None)
                {
                    // no more files to process
                    break;
                }

                // The header is 8 bytes: identifier, reserved byte, 16-bit little-endian length
                // and 32-bit CRC. The identifier has already been consumed, so 7 more bytes must
                // fit.
                if (pos + 7 > data.Length)
                {
                    Log.Error("Can't process data - file header goes beyond data length.");
                    return null;
                }

                pos++; // Skip reserved byte

                var fileLen = data[pos++] + (data[pos++] << 8);
                var crc = BitConverter.ToUInt32(data, pos);
                pos += 4;

                if (pos + fileLen > data.Length)
                {
                    Log.Error("Can't process data - file length goes beyond data length.");
                    return null;
                }

                // A zero-length file is accepted whatever its CRC holds; WriteFile stores
                // 0xFFFFFFFF for empty files, which a CRC over no bytes would not be expected to
                // match.
                if (!data.Crc32Match(pos, fileLen, crc) && fileLen != 0)
                {
                    // corrupt file - skip it, and note to corrupt results
                    Log.Warn("CRC error processing file {0}.", id);
                    // A corrupt file is skipped but still consumed, so later files can be decoded.
                    // It is not added to the file order, so ToData drops it from the rebuilt
                    // image.
                    pos += fileLen;
                    corruptFound = true;
                    continue;
                }

                Log.Debug("Processing file {0}, Len={1}", id, fileLen);

                // note the file for subsequent re-encoding

                pd._fileOrder.Add(id);

                NvRamData pData = null;

                switch (id)
                {
                    case NvFileIdentifiers.PowerDown32Bit:
                    case NvFileIdentifiers.PowerDown16Bit:
                    case NvFileIdentifiers.PowerDown8Bit:
                    case NvFileIdentifiers.PowerDown1Bit:
                    case NvFileIdentifiers.PowerDown1BitCompressed:
                        pData = pd.PowerDownSave;
                        break;
                    case NvFileIdentifiers.UserSave32Bit:
                    case NvFileIdentifiers.UserSave16Bit:
                    case NvFileIdentifiers.UserSave8Bit:
                    case NvFileIdentifiers.UserSave1Bit:
                    case NvFileIdentifiers.UserSave1BitCompressed:
                        pData = pd.UserSave;
                        break;
                    case NvFileIdentifiers.PowerDownBackup32Bit:
                    case NvFileIdentifiers.PowerDownBackup16Bit:
                    case NvFileIdentifiers.PowerDownBackup8Bit:
                    case NvFileIdentifiers.PowerDownBackup1Bit:
                    case NvFileIdentifiers.PowerDownBackup1BitCompressed:
                        pData = pd.PowerDownSaveBackup;
                        break;
                    case NvFileIdentifiers.UserSaveBackup32Bit:
                    case NvFileIdentifiers.UserSaveBackup16Bit:
                    case NvFileIdentifiers.UserSaveBackup8Bit:
                    case NvFileIdentifiers.UserSaveBackup1Bit:
                    case NvFileIdentifiers.UserSaveBackup1BitCompressed:
                        pData = pd.UserSaveBackup;
                        break;
                }

                var dataIndex = 0;
                // process file contents
                switch (id)
                {
                    case NvFileIdentifiers.Identification:
                        // The legacy identity block is recognised only by its first byte equalling
                        // the schema version and a length of at least 13. Any other first byte
                        // falls through to the new layout, which needs at least 15 bytes.
                        if (fileLen >= 13 && data[pos] == DatabaseSchemaVersion)
                        {
                            // Legacy format
                            pd.DatabaseFormat = data[pos];
                            pd.FamilyId = data[pos + 1];                                                                                                        // db+1 (1 byte)
                            pd.DatabaseVersion = data[pos + 2] << 8 | data[pos + 3];                                                                            // db+2,3 (2 bytes)
                            pd.DerivativeId = data[pos + 4];                                                                                                    // db+4 (1 byte)
                            pd.FrameSize = data[pos + 5];                                                                                                       // db+5 (1 byte)
                            pd.VoltageCode = data[pos + 6];                                                                                                     // db+6 (1 byte)
                            // The legacy currents are signed 16-bit fixed point: 1234 stored as
                            // normal or heavy duty gives 12.34, and stored as full scale gives
                            // 1.234.
                            pd.NormalDutyCurrentRating = Convert.ToDecimal(data.FromBigEndian<short>(pos + 7)) / 100;                                           // db+7 (2 bytes)
                            pd.HeavyDutyCurrentRating = Convert.ToDecimal(data.FromBigEndian<short>(pos + 9)) / 100;                                            // db+9 (2 bytes)
                            pd.FullScaleCurrentRating = Convert.ToDecimal(data.FromBigEndian<short>(pos + 11)) / 1000;                                          // db+11 (2 bytes)
                            identifPresent = true;

                            Log.Info("NVID: (Legacy) Prod={0}, Deriv={1}, DBVer=0x{2:X}, Frame={3}, V={4}, Ind={5}, Ihd={6}, Kc={7}",
                                pd.FamilyId, pd.DerivativeId, pd.DatabaseVersion, pd.FrameSize, pd.VoltageCode, pd.NormalDutyCurrentRating,
                                pd.HeavyDutyCurrentRating, pd.FullScaleCurrentRating);
                        }
                        else if (fileLen >= 15)
                        {
                            // New format
                            pd.FamilyId = data[pos];                                                                                                            // db+0 (1 byte)
                            pd.DerivativeId = data[pos + 1];                                                                                                    // db+1 (1 byte)
                            pd.DatabaseVersion = data[pos + 2] << 8 | data[pos + 3];                                                                            // db+2,3 (2 bytes)
                            pd.DefaultsLastLoaded = data[pos + 4];                                                                                              // db+4 (1 byte)
                            // The new layout holds the heavy duty current as a 32-bit
                            // milliamp-scaled value, so 12340 gives 12.34.
                            pd.HeavyDutyCurrentRating = Convert.ToDecimal(data.FromBigEndian<uint>(pos + 5)) / 1000;                                            // db+5 (4 bytes)
                            var modeDetails = data[pos + 9];                                                                                                    // db+9 (1 byte)
                            // The low nibble holds the voltage code (0-15) and bits 4-5 hold the
                            // input phase count. ToData packs these back as VoltageCode +
                            // (InputPhases << 4), which assumes both fit their fields.
                            pd.VoltageCode = modeDetails & 0b1111;                                                                                              // Bits 0-3 => Voltage
                            pd.InputPhases = (modeDetails >> 4) & 0b11;                                                                                         // Bits 4-5 => Input phases
                            pd.DriveMode = data[pos + 10];                                                                                                      // db+10 (1 byte) Drive mode
                            pd.ModelCode = data.FromBigEndian<uint>(pos + 11);                                                                                  // db+11 (4 bytes)
                            var optionsFit = true;
                            if (fileLen > 15)
                            {
                                var numOptions = data[pos + 15];                                                                                                // db+15 (1 byte)
                                // The option list starts at byte 16 and holds two bytes per entry,
                                // so 3 options need 16 + 6 = 22 bytes. If the count overruns the
                                // file, the list is emptied and the identity is treated as
                                // missing.
                                if (16 + numOptions * 2 > fileLen)
                                {
                                    Log.Error("NVID: Ident file option list goes beyond file length.");
                                    optionsFit = false;
                                    numOptions = 0;
                                }

                                pd.OptionIds = new int[numOptions];
                                for (var n = 0; n < numOptions; n++)
                                {
                                    pd.OptionIds[n] = data.FromBigEndian<ushort>(pos + 16 + n * 2);                                                             // db+16,17 (2 bytes each) Option IDs
                                }
                            }

                            Log.Info("NVID: FamilyId={0}, Deriv={1}, DBVer=0x{2:X}, ModelCode={3}, V={4}, Ph={5}, Ihd={6}, Mode={7}, Def={8}",
                                pd.FamilyId, pd.DerivativeId, pd.DatabaseVersion, pd.ModelCode, pd.VoltageCode, pd.InputPhases, pd.HeavyDutyCurrentRating,
                                pd.DriveMode, pd.DefaultsLastLoaded);
                            // The identity counts as present only when the option list fitted. An
                            // overrun therefore drops the integrity to Corrupt, not
                            // CorruptButIdentityValid.
                            identifPresent = optionsFit;
                        }
                        else
                        {
                            Log.Error("NVID: Ident file unexpected size.");
                            identifPresent = false;
                        }

                        pos += fileLen;
                        break;
                    case NvFileIdentifiers.PowerDown1BitCompressed:
                    case NvFileIdentifiers.UserSave1BitCompressed:
                    case NvFileIdentifiers.PowerDownBackup1BitCompressed:
                    case NvFileIdentifiers.UserSaveBackup1BitCompressed:
                        // note that we can only compress a file that's a multiple of 8
                        pData.Data1Bit = new bool[fileLen * 8];
                        while (fileLen-- > 0)
                        {
                            for (var i = 7; i >= 0; i--)
                            {
                                pData.Data1Bit[dataIndex++] = (data[pos] & (1 << i)) != 0;
                            }

                            pos++;
                        }

                        break;
                    case NvFileIdentifiers.PowerDown1Bit:
                    case NvFileIdentifiers.UserSave1Bit:
                    case NvFileIdentifiers.PowerDownBackup1Bit:
                    case NvFileIdentifiers.UserSaveBackup1Bit:
                        pData.Data1Bit = new bool[fileLen];
                        while (fileLen-- > 0)
                        {
                            pData.Data1Bit[dataIndex++] = data[pos++] != 0;
                        }

                        break;
                    case NvFileIdentifiers.PowerDown8Bit:
                    case NvFileIdentifiers.UserSave8Bit:
                    case NvFileIdentifiers.PowerDownBackup8Bit:
                    case NvFileIdentifiers.UserSaveBackup8Bit:
                        pData.Data8Bit = new byte[fileLen];
                        Array.Copy(data, pos, pData.Data8Bit, 0, fileLen);
                        pos += fileLen;
                        break;
                    case NvFileIdentifiers.PowerDown16Bit:
                    case NvFileIdentifiers.UserSave16Bit:
                    case NvFileIdentifiers.PowerDownBackup16Bit:
                    case NvFileIdentifiers.UserSaveBackup16Bit:
                        pData.Data16Bit = new ushort[fileLen / 2];
                        // The loop reads whole 16-bit words only. An odd length leaves its last
                        // byte unread, so pos is not advanced past it and the next header is read
                        // from that byte.
                        while ((fileLen -= 2) >= 0)
                        {
                            pData.Data16Bit[dataIndex++] = BitConverter.ToUInt16(data, pos);
                            pos += 2;
                        }

                        break;
                    case NvFileIdentifiers.PowerDown32Bit:
                    case NvFileIdentifiers.UserSave32Bit:
                    case NvFileIdentifiers.PowerDownBackup32Bit:
                    case NvFileIdentifiers.UserSaveBackup32Bit:
                        pData.Data32Bit = new uint[fileLen / 4];
                        // The same whole-word rule as the 16-bit case applies. A length that is
                        // not a multiple of 4 leaves up to 3 bytes unread, and the next header
                        // read starts there.
                        while ((fileLen -= 4) >= 0)
                        {
                            pData.Data32Bit[dataIndex++] = BitConverter.ToUInt32(data, pos);
                            pos += 4;
                        }

                        break;
                    default:
                        Log.Warn("Unknown file type - ignoring");
                        pos += fileLen;
                        break;
                }
            }

            #endregion process each file

            // we have an identification section and didn't get any corrupt data
            pd.Integrity = (identifPresent && !corruptFound) ? NvDataIntegrity.Ok :
                identifPresent ? NvDataIntegrity.CorruptButIdentityValid : NvDataIntegrity.Corrupt;

            Log.Info("Processing data completed. Integrity={0}", pd.Integrity);

            return pd;
        }

        /// <summary>
        /// Convert the contents of the updated data back into a NV parameter file.
        /// </summary>
        /// <returns>Byte array containing the encoded data</returns>
        public byte[] ToData()
        {
            // The whole image must fit in 8192 bytes. WriteFile does no bounds check, so a larger
            // image throws IndexOutOfRangeException.
            var buffer = new byte[8192];
            var offset = 0;

            // build up identification chunk data

            byte[] identifData;
            // The layout written follows DatabaseFormat, so data read in the legacy format is
            // written back in the legacy format, and everything else is written in the new layout.
            if (DatabaseFormat == DatabaseSchemaVersion)
            {
                // legacy format
                identifData = new byte[13];
                identifData[0] = (byte)DatabaseFormat;
                identifData[1] = (byte)FamilyId;
                ((ushort)DatabaseVersion).ToBigEndian(identifData, 2);
                identifData[4] = (byte)DerivativeId;
                identifData[5] = (byte)FrameSize;
                identifData[6] = (byte)VoltageCode;
                ((ushort)(NormalDutyCurrentRating * 100)).ToBigEndian(identifData, 7);
                ((ushort)(HeavyDutyCurrentRating * 100)).ToBigEndian(identifData, 9);
                ((ushort)(FullScaleCurrentRating * 1000)).ToBigEndian(identifData, 11);
            }
            else
            {
                // new format
                var numOptions = OptionIds?.Length ?? 0;
                identifData = new byte[16 + numOptions * 2];
                identifData[0] = (byte)FamilyId;                                                                                                            // db+0 (1 byte)
                identifData[1] = (byte)DerivativeId;                                                                                                        // db+1 (1 byte)
                ((ushort)DatabaseVersion).ToBigEndian(identifData, 2);                                                                                      // db+2,3 (2 bytes)
                identifData[4] = (byte)DefaultsLastLoaded;                                                                                                  // db+4 (1 byte)
                ((uint)(HeavyDutyCurrentRating * 1000)).ToBigEndian(identifData, 5);                                                                        // db+5 (4 bytes)
                identifData[9] = (byte)(VoltageCode + (InputPhases << 4));                                                                                  // db+9 (1 byte)
                identifData[10] = (byte)DriveMode;                                                                                                          // db+10 (1 byte) Drive mode
                ModelCode.ToBigEndian(identifData, 11);                                                                                                     // db+11 (4 bytes)
                identifData[15] = (byte)numOptions;                                                                                                         // db+15 (1 byte) Num options
                for (var n = 0; n < numOptions; n++)
                {
                    ((ushort)OptionIds[n]).ToBigEndian(identifData, 16 + n * 2);                                                                            // db+16,17 (2 bytes each) Option IDs
                }
            }

            // in order...
            foreach (var idType in _fileOrder)
            {
                NvRamData pData = null;

                switch (idType)
                {
                    case NvFileIdentifiers.PowerDown32Bit:
                    case NvFileIdentifiers.PowerDown16Bit:
                    case NvFileIdentifiers.PowerDown8Bit:
                    case NvFileIdentifiers.PowerDown1Bit:
                    case NvFileIdentifiers.PowerDown1BitCompressed:
                        pData = PowerDownSave;
                        break;
                    case NvFileIdentifiers.UserSave32Bit:
                    case NvFileIdentifiers.UserSave16Bit:
                    case NvFileIdentifiers.UserSave8Bit:
                    case NvFileIdentifiers.UserSave1Bit:
                    case NvFileIdentifiers.UserSave1BitCompressed:
                        pData = UserSave;
                        break;
                    case NvFileIdentifiers.PowerDownBackup32Bit:
                    case NvFileIdentifiers.PowerDownBackup16Bit:
                    case NvFileIdentifiers.PowerDownBackup8Bit:
                    case NvFileIdentifiers.PowerDownBackup1Bit:
                    case NvFileIdentifiers.PowerDownBackup1BitCompressed:
                        pData = PowerDownSaveBackup;
                        break;
                    case NvFileIdentifiers.UserSaveBackup32Bit:
                    case NvFileIdentifiers.UserSaveBackup16Bit:
                    case NvFileIdentifiers.UserSaveBackup8Bit:
                    case NvFileIdentifiers.UserSaveBackup1Bit:
                    case NvFileIdentifiers.UserSaveBackup1BitCompressed:
                        pData = UserSaveBackup;
                        break;
                }

                byte[] arr = null;

                switch (idType)
                {
                    case NvFileIdentifiers.Identification:
                        arr = identifData;
                        break;
                    case NvFileIdentifiers.PowerDown32Bit:
                    case NvFileIdentifiers.UserSave32Bit:
                    case NvFileIdentifiers.PowerDownBackup32Bit:
                    case NvFileIdentifiers.UserSaveBackup32Bit:
                        arr = ConvertArray(pData.Data32Bit);
                        break;
                    case NvFileIdentifiers.PowerDown16Bit:
                    case NvFileIdentifiers.UserSave16Bit:
                    case NvFileIdentifiers.PowerDownBackup16Bit:
                    case NvFileIdentifiers.UserSaveBackup16Bit:
                        arr = ConvertArray(pData.Data16Bit);
                        break;
                    case NvFileIdentifiers.PowerDown8Bit:
                    case NvFileIdentifiers.UserSave8Bit:
                    case NvFileIdentifiers.PowerDownBackup8Bit:
                    case NvFileIdentifiers.UserSaveBackup8Bit:
                        arr = ConvertArray(pData.Data8Bit);
                        break;
                    case NvFileIdentifiers.PowerDown1Bit:
                    case NvFileIdentifiers.UserSave1Bit:
                    case NvFileIdentifiers.PowerDownBackup1Bit:
                    case NvFileIdentifiers.UserSaveBackup1Bit:
                        arr = ConvertArray(pData.Data1Bit);
                        break;
                    case NvFileIdentifiers.PowerDown1BitCompressed:
                    case NvFileIdentifiers.UserSave1BitCompressed:
                    case NvFileIdentifiers.PowerDownBackup1BitCompressed:
                    case NvFileIdentifiers.UserSaveBackup1BitCompressed:
                        arr = ConvertBoolArrayToCompressedBits(pData.Data1Bit);
                        break;
                    case NvFileIdentifiers.None:
                    default:
                        // missing file type
                        Log.Warn("Unknown file when writing data. Ignoring");
                        // continue is used here so that nothing, not even a header, is written for
                        // this entry.
                        continue;
                }

                this.WriteFile(idType, arr, buffer, ref offset);
            }

            // The length is offset + 1, so the returned image carries one extra trailing zero byte
            // after the last file. FromData reads that byte as a None identifier and stops, so
            // round-tripping through Clone depends on it.
            return new ArraySegment<byte>(buffer, 0, offset + 1).ToArray();
        }

        /// <summary>
        /// Apply the data stored in an NvParameterData object to the specified device
        /// </summary>
        /// <param name="device">Device to apply changes to</param>
        public void ApplyToDevice(IDevice device)
        {
            // Only the primary power down and user save sets are applied. The backup copies are
            // kept for re-encoding but never reach the device.
            var rl = new NvRamLocations(device);

            // power down saves

            // 1 bit writes
            if (PowerDownSave.Data1Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < PowerDownSave.Data1Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.PowerDownSave, 1, offset);
                    if (par != null)
                    {
                        par.Value = PowerDownSave.Data1Bit[offset];
                    }
                }
            }

            // 8 bit writes
            if (PowerDownSave.Data8Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < PowerDownSave.Data8Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.PowerDownSave, 8, offset);
                    if (par != null)
                    {
                        // The raw stored value is interpreted using the live parameter's precision
                        // and signedness, not anything held in this image.
                        par.Value = PValue.FromFixedPoint(par.Signed ? SignExtend(PowerDownSave.Data8Bit[offset], 8) : PowerDownSave.Data8Bit[offset], par.Precision, par.Signed);
                    }
                }
            }

            // 16 bit writes
            if (PowerDownSave.Data16Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < PowerDownSave.Data16Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.PowerDownSave, 16, offset);
                    if (par != null)
                    {
                        par.Value = PValue.FromFixedPoint(PowerDownSave.Data16Bit[offset], par.Precision, par.Signed);
                    }
                }
            }

            // 32 bit writes
            if (PowerDownSave.Data32Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < PowerDownSave.Data32Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.PowerDownSave, 32, offset);
                    if (par != null)
                    {
                        par.Value = PValue.FromFixedPoint(PowerDownSave.Data32Bit[offset], par.Precision, par.Signed);
                    }
                }
            }

            // user saves

            // 1 bit writes
            if (UserSave.Data1Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < UserSave.Data1Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.UserSave, 1, offset);
                    if (par != null)
                    {
                        par.Value = UserSave.Data1Bit[offset];
                    }
                }
            }

            // 8 bit writes
            if (UserSave.Data8Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < UserSave.Data8Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.UserSave, 8, offset);
                    if (par != null)
                    {
                        par.Value = PValue.FromFixedPoint(par.Signed ? SignExtend(UserSave.Data8Bit[offset], 8) : UserSave.Data8Bit[offset], par.Precision, par.Signed);
                    }
                }
            }

            // 16 bit writes
            if (UserSave.Data16Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < UserSave.Data16Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.UserSave, 16, offset);
                    if (par != null)
                    {
                        par.Value = PValue.FromFixedPoint(UserSave.Data16Bit[offset], par.Precision, par.Signed);
                    }
                }
            }

            // 32 bit writes
            if (UserSave.Data32Bit != null)
            {
                // indexed by location within the file
                for (var offset = 0; offset < UserSave.Data32Bit.Length; offset++)
                {
                    IParameter par = rl.GetParameter(RAMType.UserSave, 32, offset);
                    if (par != null)
                    {
                        par.Value = PValue.FromFixedPoint(UserSave.Data32Bit[offset], par.Precision, par.Signed);
                    }
                }
            }
        }

        /// <summary>
        /// Build an NvParameterData object from an IDevice interface
        /// </summary>
        /// <param name="dev">Device to read information from</param>
        /// <param name="zeroPowerDownSaves">
        ///     If <see langword="true"/>, all power down saves will be initialised to 0 rather
        ///     then copying the value of the current parameters. 
        /// </param>
        /// <returns>An NvParameterData object built from the data in the device</returns>
        public static NvParameterData FromDevice(IDevice dev, bool zeroPowerDownSaves = false)
        {
            if (dev.Classifier == null || dev.Classifier.Family == null || dev.Classifier.Product == null || dev.Classifier.Version == null)
            {
                throw new ArgumentException("Device must have a valid classifier");
            }
            var then = new NvParameterData
            {
                FamilyId = dev.Classifier.Family.Value,
                DerivativeId = dev.Classifier.Product.Value,
            };

            var version = dev.Classifier.Version.Value / 10000;
            // Version is taken in units of 10000, and the result keeps major in the high byte and
            // minor in the low byte. For example, 01.02.xx.xx as 1020000 becomes 102, which gives
            // 0x0102.
            then.DatabaseVersion = (version / 100 << 8) + (version % 100);            // just whole numbers - remove decimal point

            // A region that will not fit in a byte is stored as 0 rather than truncated.
            then.DefaultsLastLoaded = dev.Region.Value > 0xFF ? (byte)0 : (byte)dev.Region.Value;

            if (dev.Model != null)
            {
                then.VoltageCode = VoltageToVoltageCode(dev.Model.Voltage);     // get code only
                then.ModelCode = (uint)dev.Model.Value;
                then.HeavyDutyCurrentRating = decimal.TryParse(dev.Model.HDDriveRatedCurrentA, out var val) ? val : 0;

                // The below item doesn't exist on all old ST models, so we'll just check and ignore if it doesn't exist.
                if (dev.Model.Property("InputPhases") is IConstantValueProperty inputPhasesProperty)
                {
                    then.InputPhases = inputPhasesProperty.Value.AsInt;
                }
            }
            // If Mode is null, DriveMode keeps its default.
            if (dev.Mode != null)
            {
                then.DriveMode = (int)dev.Mode.Value;
            }

            // initialise all save arrays
            var rl = new NvRamLocations(dev);

            // The arrays must be sized before the loops below index them by offset. When power
            // down saves are zeroed, they keep the zeros from this allocation.
            then.InitialiseRamArrays(dev);

            // Identification always comes first. The files are then added in the order 32, 16, 8
            // and then 1 bit, for power down before user save. No backup files are produced.
            then._fileOrder = new List<NvFileIdentifiers> { NvFileIdentifiers.Identification };

            // power down saves
            if (rl.PowerDownSave[32].Any())
            {
                then._fileOrder.Add(NvFileIdentifiers.PowerDown32Bit);
                if (!zeroPowerDownSaves)
                {
                    foreach (var (offset, par) in rl.PowerDownSave[32])
                    {
                        // The fixed-point value is truncated to the slot width, so a negative
                        // value is stored in two's complement form.
                        then.PowerDownSave.Data32Bit[offset] = (uint)par.Value.FixedPointValue;
                    }
                }
            }

            if (rl.PowerDownSave[16].Any())
            {
                then._fileOrder.Add(NvFileIdentifiers.PowerDown16Bit);
                if (!zeroPowerDownSaves)
                {
                    foreach (var (offset, par) in rl.PowerDownSave[16])
                    {
                        then.PowerDownSave.Data16Bit[offset] = (ushort)par.Value.FixedPointValue;
                    }
                }
            }

            if (rl.PowerDownSave[8].Any())
            {
                then._fileOrder.Add(NvFileIdentifiers.PowerDown8Bit);
                if (!zeroPowerDownSaves)
                {
                    foreach (var (offset, par) in rl.PowerDownSave[8])
                    {
                        then.PowerDownSave.Data8Bit[offset] = (byte)par.Value.FixedPointValue;
                    }
                }
            }

            if (rl.PowerDownSave[1].Any())
            {
                var compressed = DeviceSupports1BitCompressedFiles(dev);
                then._fileOrder.Add(compressed ? NvFileIdentifiers.PowerDown1BitCompressed : NvFileIdentifiers.PowerDown1Bit);
                if (!zeroPowerDownSaves)
                {
                    foreach (var (offset, par) in rl.PowerDownSave[1])
                    {
                        then.PowerDownSave.Data1Bit[offset] = par.Value.AsBool;
                    }
                }
            }

            // user saves
            if (rl.UserSave[32].Any())
            {
                then._fileOrder.Add(NvFileIdentifiers.UserSave32Bit);
                foreach (var (offset, par) in rl.UserSave[32])
                {
                    then.UserSave.Data32Bit[offset] = (uint)par.Value.FixedPointValue;
                }
            }

            if (rl.UserSave[16].Any())
            {
                then._fileOrder.Add(NvFileIdentifiers.UserSave16Bit);
                foreach (var (offset, par) in rl.UserSave[16])
                {
                    then.UserSave.Data16Bit[offset] = (ushort)par.Value.FixedPointValue;
                }
            }

            if (rl.UserSave[8].Any())
            {
                then._fileOrder.Add(NvFileIdentifiers.UserSave8Bit);
                foreach (var (offset, par) in rl.UserSave[8])
                {
                    then.UserSave.Data8Bit[offset] = (byte)par.Value.FixedPointValue;
                }
            }

            if (rl.UserSave[1].Any())
            {
                var compressed = DeviceSupports1BitCompressedFiles(dev);
                then._fileOrder.Add(compressed ? NvFileIdentifiers.UserSave1BitCompressed : NvFileIdentifiers.UserSave1Bit);
                foreach (var (offset, par) in rl.UserSave[1])
                {
                    then.UserSave.Data1Bit[offset] = par.Value.AsBool;
                }
            }

            then.Integrity = NvDataIntegrity.Ok;

            return then;
        }

        /// <summary>
        /// Update the values in the block to match the parameter values. If the reference set of
        /// parameters are supplied, then in case of a mismatch, the properties of the original
        /// reference parameters will be used instead, allowing for incorrect sets of parameters (e.g. SPECIALS)
        /// to be saved instead.
        /// </summary>
        /// <param name="parameters">Set of parameters to use in the update. Note that any parameters without a location are ignored.</param>
        /// <param name="referencePars">Optional set of reference parameters to use for location data if the main parameter set doesn't include it</param>
        /// <returns>True if successful, false if not (e.g. exception encountered)</returns>
        public bool UpdateParameterValues(IEnumerable<IParameter> parameters, IEnumerable<IParameter> referencePars = null)
        {
            try
            {
                foreach (var p in parameters)
                {
                    var effectivePar = p;

                    // ignore read-only parameters - not worth the hassle
                    if (!p.Writeable)
                    {
                        continue;
                    }

                    // get location settings
                    var rt = GetPropertyInt(p, "LocationType", -999);
                    var loc = GetPropertyInt(p, "Location", -999);

                    // When a parameter carries no location of its own, the location, size and
                    // precision come from the reference parameter with the same menu and number,
                    // but the value still comes from p.
                    if (loc == -999 && referencePars != null)
                    {
                        effectivePar = referencePars.FirstOrDefault(pp => pp.MenuNumber == p.MenuNumber && pp.Number == p.Number);

                        if (effectivePar != null && p.Writeable)
                        {
                            rt = GetPropertyInt(effectivePar, "LocationType", -999);
                            loc = GetPropertyInt(effectivePar, "Location", -999);
                        }
                    }

                    // only process params with a valid location
                    if (rt == -999 || loc == -999)
                    {
                        continue;
                    }

                    // write parameter value to location
                    var parVal = new PValue(p.Value, effectivePar.Precision);

                    switch ((RAMType)rt)
                    {
                        case RAMType.UserSave:
                            UserSave.Write(effectivePar.Size, loc, parVal.UnsignedFixedPointValue);
                            break;
                        case RAMType.PowerDownSave:
                            PowerDownSave.Write(effectivePar.Size, loc, parVal.UnsignedFixedPointValue);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "UpdateParameterValues: Exception updating NV data.");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Get a parameter's value from the data in this block
        /// </summary>
        /// <param name="p">Parameter to read</param>
        /// <returns>Value of the parameter in the loadset</returns>
        public PValue GetParameterValue(IParameter p)
        {
            var rt = GetPropertyInt(p, "LocationType", -999);
            var loc = GetPropertyInt(p, "Location", -999);

            if (rt == -999 || loc == -999)
            {
                return PValue.Unknown;
            }

            uint rawVal;
            switch ((RAMType)rt)
            {
                case RAMType.UserSave:
                    rawVal = UserSave.Read(p.Size, loc);
                    break;
                case RAMType.PowerDownSave:
                    rawVal = PowerDownSave.Read(p.Size, loc);
                    break;
                default:
                    return PValue.Unknown;
            }

            // sign extend if required
            if (p.Signed)
            {
                // Read returns the value zero-extended. An 8-bit 0xFE becomes 0xFFFFFFFE, which is
                // -2 as signed.
                rawVal = SignExtend(rawVal, p.Size);
            }

            return PValue.FromFixedPoint(rawVal, p.Precision, p.Signed);
        }

        /// <summary>
        /// Update the NV data from the parameter's value
        /// </summary>
        /// <param name="p">Parameter whose value to use to update data</param>
        /// <returns>True if data was updated</returns>
        public bool SetParameterValue(IParameter p)
        {
            return SetParameterValue(p, p.Value);
        }

        /// <summary>
        /// Update the NV data from supplied value
        /// </summary>
        /// <param name="p">Parameter to update</param>
        /// <param name="value">Value to set to</param>
        /// <returns>True if data was updated</returns>
        public bool SetParameterValue(IParameter p, PValue value)
        {
            var rt = GetPropertyInt(p, "LocationType", -999);
            var loc = GetPropertyInt(p, "Location", -999);

            if (rt == -999 || loc == -999)
            {
                return false;
            }

            value = new PValue(value, p.Precision);

            switch ((RAMType)rt)
            {
                case RAMType.UserSave:
                    UserSave.Write(p.Size, loc, value.UnsignedFixedPointValue);
                    break;
                case RAMType.PowerDownSave:
                    PowerDownSave.Write(p.Size, loc, value.UnsignedFixedPointValue);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Validate that the values in the NV data are within the parameters' ranges. If not, use the supplied
        /// function to coerce the value to an appropriate value.
        /// </summary>
        /// <param name="pars">List of parameters for reference data</param>
        /// <param name="coerceValueCallback">Callback to use to coerce out-of-range values to an appropriate value</param>
        public void ValidateParameterValuesAreInRange(IEnumerable<IParameter> pars, Func<IParameter, PValue, PValue> coerceValueCallback)
        {
            if (coerceValueCallback == null)
            {
                return;
            }

            // A LocationType of 0 or less, including a missing property (-1), excludes the
            // parameter.
            var validatablePars = pars.Where(p => GetPropertyInt(p, "LocationType", -1) > 0);
            foreach (var par in validatablePars)
            {
                var parVal = GetParameterValue(par);

                // Unreadable values are left alone. The range test is done in double so that mixed
                // value types compare.
                if (parVal.Status != ValueStatus.Ok || ((double)parVal >= (double)par.Minimum && (double)parVal <= (double)par.Maximum))
                {
                    continue;
                }

                var newVal = coerceValueCallback(par, parVal);

                // The value is written back only when the callback actually changed it.
                if (newVal != parVal)
                {
                    SetParameterValue(par, newVal);
                }
            }
        }

        /// <summary>
        /// See if another NvParameterData is compatible with this one. This routine returns a bitmap which needs to be
        /// decoded using the NvDataCompatibility enum
        /// </summary>
        /// <param name="other">Data to compare</param>
        /// <returns>Bitmap of possible problem flags</returns>
        public NvDataCompatibility GetCompatiblity(NvParameterData other)
        {
            // This object must be fully Ok. The other object may still have corrupt parameter
            // data, provided its identity is valid.
            if (Integrity != NvDataIntegrity.Ok || other.Integrity == NvDataIntegrity.Corrupt)
            {
                return NvDataCompatibility.DataCorrupt;
            }

            if (other.DatabaseFormat != DatabaseFormat)
            {
                return NvDataCompatibility.DatabaseFormatIncompatible;
            }

            if (other.FamilyId != FamilyId)
            {
                return NvDataCompatibility.ProductDifferent;
            }

            if (other.DerivativeId != DerivativeId)
            {
                return NvDataCompatibility.DerivativeDifferent;
            }

            // The high byte is the major version. A different major version is a hard mismatch,
            // while a minor-only difference is just flagged below.
            if (other.DatabaseVersion >> 8 != DatabaseVersion >> 8)
            {
                return NvDataCompatibility.DatabaseVersionIncompatible;
            }

            var result = NvDataCompatibility.Match;

            if (other.Integrity == NvDataIntegrity.CorruptButIdentityValid)
            {
                result |= NvDataCompatibility.TargetParameterDataInError;
            }

            // check minor version number
            if (other.DatabaseVersion != DatabaseVersion)
            {
                result |= NvDataCompatibility.DatabaseVersionDifferent;
            }

            if (other.HeavyDutyCurrentRating != HeavyDutyCurrentRating ||
                other.VoltageCode != VoltageCode ||
                other.InputPhases != InputPhases)
            {
                result |= NvDataCompatibility.RatingDifferent;
            }

            // make sure user and power down data array lengths are the same
            if (!UserSave.AreArraysSameSize(other.UserSave) ||
                !PowerDownSave.AreArraysSameSize(other.PowerDownSave))
            {
                result |= NvDataCompatibility.TargetParameterDataInError;
            }

            return result;
        }

        /// <summary>
        /// Clone this NvParameterData object
        /// </summary>
        /// <returns>A clone of this object</returns>
        public NvParameterData Clone()
        {
            // use serialize/deserialize, less chance for error
            return FromData(ToData());
        }

        /// <summary>
        /// Copy power down save or user save from another object
        /// </summary>
        /// <param name="source">Source object to copy from</param>
        /// <param name="type">Copy user or power down saves?</param>
        public void CopyData(NvParameterData source, RAMType type = RAMType.PowerDownSave)
        {
            if (type == RAMType.PowerDownSave)
            {
                PowerDownSave.Clone(source.PowerDownSave);
            }
            else if (type == RAMType.UserSave)
            {
                UserSave.Clone(source.UserSave);
            }
        }

        /// <summary>
        /// Clear all data in NV ram array for the specified type
        /// </summary>
        /// <param name="type">Type of data to clear</param>
        /// <param name="refDevice">Optional reference device - if specified, initialise all values to their minimum</param>
        public void ClearData(RAMType type, IDevice refDevice)
        {
            if (type == RAMType.PowerDownSave)
            {
                // create new power down saves
                PowerDownSave = new NvRamData();
                if (refDevice != null)
                {
                    InitialisePowerDownSaveRamArrays(refDevice);
                }
            }
            else if (type == RAMType.UserSave)
            {
                // create new user saves
                UserSave = new NvRamData();
                if (refDevice != null)
                {
                    InitialiseUserSaveRamArrays(refDevice);
                }
            }
        }

        /// <summary>
        /// Copy a parameter's value from one object to another
        /// </summary>
        /// <param name="pd">Source data object</param>
        /// <param name="par">Parameter to copy across</param>
        /// <returns>True if copied OK, false if not. If no data is present in source for parameter, false is returned</returns>
        public bool CopyParameterValue(NvParameterData pd, IParameter par)
        {
            var src = pd.GetParameterValue(par);

            // The write is not attempted when the source has no usable value.
            return src.StatusOk && SetParameterValue(par, src);
        }

        /// <summary>
        /// Copy all user parameters from another NvParameterData
        /// </summary>
        /// <param name="source">Copy from</param>
        /// <param name="referencePars">List of parameters granting initial values</param>
        /// <returns>True if successful, false if not</returns>
        public bool CopyUserValues(NvParameterData source, IEnumerable<IParameter> referencePars)
        {
            // Copying is refused unless this object's own data decoded cleanly. The source is not
            // checked.
            if (this.Integrity != NvDataIntegrity.Ok)
            {
                return false;
            }

            try
            {
                foreach (var par in referencePars)
                {
                    // ignore read-only parameters - not worth the hassle
                    if (!par.Writeable)
                    {
                        continue;
                    }

                    // get location settings
                    var rt = GetPropertyInt(par, "LocationType", -999);
                    var loc = GetPropertyInt(par, "Location", -999);

                    // only process params with a valid location
                    if (rt == -999 || loc == -999)
                    {
                        continue;
                    }

                    // read raw value
                    uint rawVal;
                    switch ((RAMType)rt)
                    {
                        case RAMType.UserSave:
                            rawVal = source.UserSave.Read(par.Size, loc);
                            // The raw bits are copied unchanged, with no rescaling, so both sides
                            // must share the same layout.
                            UserSave.Write(par.Size, loc, rawVal);
                            break;
                        case RAMType.PowerDownSave:
                            rawVal = source.PowerDownSave.Read(par.Size, loc);
                            PowerDownSave.Write(par.Size, loc, rawVal);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "CopyUserValues: Exception updating NV data.");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Convert an array of whatever to a set of bytes to be written to a file
        /// </summary>
        /// <param name="arr">Array to convert</param>
        /// <returns>Array of bytes to be written</returns>
        private static byte[] ConvertArray(Array arr)
        {
            if (arr == null)
            {
                return null;
            }

            var elementType = arr.GetType().GetElementType();
            switch (Type.GetTypeCode(elementType))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                    // An sbyte[] is accepted by the type code, but the cast to byte[] succeeds
                    // only because the CLR lets byte[] and sbyte[] alias each other.
                    return (byte[])arr;
                case TypeCode.Boolean:
                    // BitConverter writes each bool as one byte, 0 or 1, which matches the
                    // uncompressed 1-bit file layout that FromData reads.
                    return ((bool[])arr).SelectMany(d => BitConverter.GetBytes(d)).ToArray();
                case TypeCode.Int16:
                    return ((short[])arr).SelectMany(d => BitConverter.GetBytes(d)).ToArray();
                case TypeCode.UInt16:
                    return ((ushort[])arr).SelectMany(d => BitConverter.GetBytes(d)).ToArray();
                case TypeCode.Int32:
                    return ((int[])arr).SelectMany(d => BitConverter.GetBytes(d)).ToArray();
                case TypeCode.UInt32:
                    return ((uint[])arr).SelectMany(d => BitConverter.GetBytes(d)).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Convert a set of bools into a compressed bool array. We write the MSB of the first byte to position 0.
        /// </summary>
        /// <param name="arr">Bool array to convert</param>
        /// <returns>Byte array of bitfields containing the compressed bool data</returns>
        private static byte[] ConvertBoolArrayToCompressedBits(bool[] arr)
        {
            if (arr == null)
            {
                return null;
            }

            var dataOffset = 0;
            var bitOffset = 7;
            // The count rounds up to whole bytes: 10 flags need 2 bytes, and the last 6 bits stay
            // zero.
            var bytes = new byte[(arr.Length + 7) / 8];
            for (var loop = 0; loop < arr.Length; loop++)
            {
                var bit = arr[loop] ? (byte)(1 << bitOffset) : (byte)0;
                bytes[dataOffset] |= bit;

                bitOffset--;
                if (bitOffset < 0)
                {
                    dataOffset++;
                    bitOffset = 7;
                }
            }

            return bytes;
        }

        /// <summary>
        /// Does the drive require additional NV data to be saved? In this case, this means that the device should
        /// store 1 bit parameters using the 1-bit compressed format, saving 8 parameters per byte. 
        /// </summary>
        /// <param name="device">Device being checked</param>
        /// <returns>Flag if the device requires the 1 bit compressed files</returns>
        private static bool DeviceSupports1BitCompressedFiles(IDevice device)
        {
            if (!DeviceSupportProvider.PluginProvider.MethodExists("NvDataSupportsCompressed1BitParameters", device))
            {
                return false;
            }

            var result = DeviceSupportProvider.PluginProvider.Method("NvDataSupportsCompressed1BitParameters", device, null, null);
            // A missing plugin method, or a non-bool result, means the uncompressed format is
            // used.
            return result is bool r && r;
        }

        /// <summary>
        /// Write a block of NV data to the specified buffer at the given offset
        /// </summary>
        /// <param name="id">Identification of file to create</param>
        /// <param name="data">Data to write</param>
        /// <param name="buffer">Buffer to write data to</param>
        /// <param name="offset">Current position within buffer - updated as part of this call</param>
        private void WriteFile(NvFileIdentifiers id, byte[] data, byte[] buffer, ref int offset)
        {
            if (data == null)
            {
                return;
            }

            // id chunk
            buffer[offset++] = (byte)id;
            buffer[offset++] = 0x00;
            // The length goes in 16 bits little-endian, so a file must stay under 65536 bytes.
            buffer[offset++] = (byte)(data.Length & 0xFF);
            buffer[offset++] = (byte)(data.Length >> 8);
            // An empty file gets 0xFFFFFFFF as its CRC, and FromData accepts any CRC for a zero
            // length.
            var crc = data.Length > 0 ? data.Crc32() : 0xFFFFFFFF;
            buffer[offset++] = (byte)(crc & 0xFF);
            buffer[offset++] = (byte)((crc >> 8) & 0xFF);
            buffer[offset++] = (byte)((crc >> 16) & 0xFF);
            buffer[offset++] = (byte)((crc >> 24) & 0xFF);

            // copy data and update pointer
            data.CopyTo(buffer, offset);
            offset += data.Length;
        }

        /// <summary>
        /// Sign extend a value to 32 bits
        /// </summary>
        /// <param name="value">Value to sign extend</param>
        /// <param name="size">Size of variable to extend</param>
        /// <returns>Sign-extended value</returns>
        private static uint SignExtend(uint value, int size)
        {
            switch (size)
            {
                case 8:
                    return (value & 0x80) != 0x80 ? value : value | 0xFFFFFF00;
                case 16:
                    return (value & 0x8000) != 0x8000 ? value : value | 0xFFFF0000;
            }

            // A 32-bit value needs no extension, and a 1-bit value is never extended.
            return value;
        }

        /// <summary>
        /// Read an int property from a device - return a default if it can't be found
        /// </summary>
        /// <param name="device">Device to read from</param>
        /// <param name="propName">Name of property</param>
        /// <param name="fallbackValue">Value to use, if property isn't found (default to -1)</param>
        /// <returns>Int value</returns>
        public static int GetPropertyInt(IPropertyAccessor device, string propName, int fallbackValue = -1)
        {
            if (device.Property(propName) is IConstantValueProperty value)
            {
                return value.Value.AsInt;
            }

            return fallbackValue;
        }

        /// <summary>
        /// Initialise all NV Ram arrays to their minimum values.
        /// </summary>
        /// <param name="dev">Device to create data structures from</param>
        private void InitialiseRamArrays(IDevice dev)
        {
            // user save sizes
            this.InitialiseUserSaveRamArrays(dev);

            this.InitialisePowerDownSaveRamArrays(dev);
        }

        /// <summary>
        /// Initialise the power down save Ram arrays
        /// </summary>
        /// <param name="dev">Device to use to create data layout</param>
        private void InitialisePowerDownSaveRamArrays(IDevice dev)
        {
            var subArraySizes = NvRamLocations.GetSubArraySizes(dev, RAMType.PowerDownSave);

            // Each slot array is sized to the total of its sub-array sizes. A size of zero leaves
            // the array null, so a file of that width will not be written.
            var bitSizes = subArraySizes[1].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                PowerDownSave.Data1Bit = new bool[bitSizes];
            }

            bitSizes = subArraySizes[8].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                PowerDownSave.Data8Bit = new byte[bitSizes];
            }

            bitSizes = subArraySizes[16].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                PowerDownSave.Data16Bit = new ushort[bitSizes];
            }

            bitSizes = subArraySizes[32].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                PowerDownSave.Data32Bit = new uint[bitSizes];
            }
        }

        /// <summary>
        /// Initialise the user save Ram arrays
        /// </summary>
        /// <param name="dev">Device to use to create data layout</param>
        private void InitialiseUserSaveRamArrays(IDevice dev)
        {
            var subArraySizes = NvRamLocations.GetSubArraySizes(dev, RAMType.UserSave);

            var bitSizes = subArraySizes[1].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                UserSave.Data1Bit = new bool[bitSizes];
            }

            bitSizes = subArraySizes[8].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                UserSave.Data8Bit = new byte[bitSizes];
            }

            bitSizes = subArraySizes[16].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                UserSave.Data16Bit = new ushort[bitSizes];
            }

            bitSizes = subArraySizes[32].Sum(kvp => kvp.Value);
            if (bitSizes > 0)
            {
                UserSave.Data32Bit = new uint[bitSizes];
            }
        }

        /// <summary>
        /// Convert a voltage (i.e. 400V) to a voltage code (i.e. 2)
        /// </summary>
        /// <param name="voltage">Voltage to convert</param>
        /// <returns>0-4 voltage code</returns>
        private static int VoltageToVoltageCode(int voltage)
        {
            switch (voltage / 100)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 4:
                    return 2;
                case 5:
                    return 3;
                case 6:
                    return 4;
                default:
                    // Any unlisted voltage maps to code 2, which is the same default
                    // VoltageCodeToVoltage uses. The two conversions therefore round-trip only for
                    // 110, 200, 400, 575 and 690.
                    return 2;   // use 400 as default
            }
        }

        /// <summary>
        /// Convert a voltage code (i.e. 2) to a voltage (i.e. 400)
        /// </summary>
        /// <param name="voltageCode">Voltage code</param>
        /// <returns>Voltage</returns>
        private static int VoltageCodeToVoltage(int voltageCode)
        {
            switch (voltageCode)
            {
                case 0:
                    return 110;
                case 1:
                    return 200;
                case 2:
                    return 400;
                case 3:
                    return 575;
                case 4:
                    return 690;
                default:
                    return 400; // as default
            }
        }

        /// <summary>
        /// Debug routine to dump information about this data structure
        /// </summary>
        /// <param name="dev">Device to check against</param>
        /// <param name="other">Other data to compare against</param>
        [System.Diagnostics.Conditional("DEBUG")]
        public void Dump(IDevice dev, NvParameterData other = null)
        {
            if (other != null && GetCompatiblity(other) != NvDataCompatibility.Match)
            {
                Log.Info("Dump: Data is incompatible");
                return;
            }
            var rl = new NvRamLocations(dev);

            foreach (var type in new[] { 1, 8, 16, 32 })
            {
                Log.Info("Power down saves:");
                foreach (var (offset, par) in rl.PowerDownSave[type])
                {
                    // Without the checks on Has, reading a width with no array could fail. break
                    // skips the remaining parameters of that width.
                    if (!PowerDownSave.Has(type))
                    {
                        Log.Info("No {0}-bit data present", type);
                        break;
                    }

                    var rawv = PowerDownSave.Read(type, offset);

                    if (other == null)
                    {
                        Log.Info("Par {0} ({1}-bit, loc {2}) value={3}", par.Identifier, par.Size, offset, rawv);
                    }
                    else
                    {
                        if (!other.PowerDownSave.Has(type))
                        {
                            Log.Info("No {0}-bit data present in 2nd data set", type);
                            break;
                        }

                        var rawov = other.PowerDownSave.Read(type, offset);
                        Log.Info("Par {0} ({1}-bit, loc {2}) value1={3}, value2={4} {5}", par.Identifier, par.Size, offset, rawv, rawov,
                            rawv == rawov ? "" : " **MISMATCH**");
                    }
                }

                Log.Info("User saves:");
                foreach (var (offset, par) in rl.UserSave[type])
                {
                    var rawv = UserSave.Read(type, offset);

                    if (other == null)
                    {
                        Log.Info("Par {0} ({1}-bit, loc {2}) value={3}", par.Identifier, par.Size, offset, rawv);
                    }
                    else
                    {
                        var rawov = other.UserSave.Read(type, offset);
                        Log.Info("Par {0} ({1}-bit, loc {2}) value1={3}, value2={4} {5}", par.Identifier, par.Size, offset, rawv, rawov,
                            rawv == rawov ? "" : " **MISMATCH**");
                    }
                }
            }
        }
    }
}
