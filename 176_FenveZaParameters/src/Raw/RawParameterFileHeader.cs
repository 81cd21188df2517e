/*
 * Reads, writes and builds the fixed header at the start of a binary parameter file, whose
 * four-byte identifier selects the layout that follows. Deserialize reads the identifier and then
 * one of three things: a fixed 80-byte block for PAR and MAC files, a size-prefixed block for
 * optimised files of schema 0 or 1, or nothing more for RPF files. Serialize writes the same
 * layouts back in the same field order. FromDevice fills a header from a device configuration,
 * while GetModel, ActualVoltage and GetDeviceConfiguration turn the stored codes back into model
 * and voltage values. IsValid gates serialising and several derived properties, and a default
 * instance is invalid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FenveZa.Common.Utils.IO;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Slots;

namespace FenveZa.Parameters.Raw
{
    /// <summary>
    /// Being a struct, each assignment copies every field, so changes made on a copy do not reach
    /// the original. This includes the cached configuration. Fields that a layout does not carry
    /// stay zero after Deserialize.
    /// </summary>
    public struct RawParameterFileHeader
    {
        /// <summary>
        /// Four-byte tag read first from the file; FileType, IsOpfFile and Serialize all branch on
        /// it. Being private, it is set only by FromDevice, Deserialize and the copy constructor.
        /// </summary>
        uint Identifier;
        /// <summary>
        /// Version, Cloning and FullScaleCurrent are stored only in the PAR and MAC layouts; the
        /// optimised layouts neither read nor write them.
        /// </summary>
        public uint Version;
        public uint DriveMode;
        public uint Cloning;
        /// <summary>
        /// Optimised files store a single current, and Deserialize copies it into both this field
        /// and MaximumRatedCurrent.
        /// </summary>
        public uint MaximumHeavyDutyRating;
        public uint MaximumRatedCurrent;
        public uint FullScaleCurrent;
        /// <summary>
        /// A code rather than volts: GetDeviceVoltageCode produces it and ActualVoltage maps it
        /// back, with tables that depend on DriveFamily. Schema 1 packs it into the low four bits
        /// of one byte.
        /// </summary>
        public uint VoltageRating;
        /// <summary>
        /// FromDevice fills this from the region value. In optimised files a non-zero value makes
        /// IsDifferenceFromDefault true.
        /// </summary>
        public uint DefaultsPreviouslyLoaded;
        public uint DriveDerivative;
        public uint Slot1Id;
        public uint Slot2Id;
        public uint Slot3Id;
        public uint Slot4Id;
        /// <summary>
        /// Values of 100 or more are written to schema 1 files folded into a byte with its top bit
        /// set; Deserialize unfolds them.
        /// </summary>
        public uint DriveFamily;
        /// <summary>
        /// Zero bytes after the last field of a PAR or MAC header; they are skipped on read and
        /// written as zeros.
        /// </summary>
        private const int HeaderPadding = 20;
        /// <summary>
        /// Sizes in bytes, counted from the two-byte size field onwards and excluding the
        /// identifier. Schema 0 sizes: 10 covers size, family, derivative, both versions and
        /// region; 16 adds current, voltage and mode; 24 adds four slot ids.
        /// </summary>
        private const int Opf0MinHeaderSize = 10;
        private const int Opf0HeaderSizeDriveNoOptions = 16;
        private const int Opf0HeaderSizeDriveWithOptions = 24;
        /// <summary>
        /// Schema 1 sizes: 7 covers size, family, derivative, database version and region byte; 18
        /// adds current (4), packed voltage and phases (1), mode (1), model code (4) and the slot
        /// count byte (1).
        /// </summary>
        private const int Opf1MinHeaderSize = 7;
        private const int Opf1MinDriveHeaderSize = 18;
        /// <summary>
        /// Major number in the high byte and minor in the low byte, as FromDevice packs it;
        /// FullDatabaseVersion unpacks both version fields.
        /// </summary>
        public uint DatabaseVersion;
        public uint DatabaseCustomisationVersion;
        /// <summary>
        /// Carried only in schema 1 files, in bits 4 and 5 of the packed voltage byte, so it reads
        /// back as 0 to 3.
        /// </summary>
        public int InputPhases;
        /// <summary>
        /// Carried only in schema 1 files; GetModel returns it as the model value.
        /// </summary>
        public uint ModelCode;

        private const uint DiffParFileId = 0x50415200U; //PAR
        private const uint MacroFileId = 0x4D414300U; //MAC
        private const uint RawParFileId = 0x52504600U; //RPF
        private const uint OptimisedParFileId0 = 0x4F504600U; //OPF
        private const uint OptimisedParFileId1 = OptimisedParFileId0 + 1; //OPF, schema 1

        /// <summary>
        /// Filled by the first successful GetDeviceConfiguration call and returned by later calls;
        /// the copy constructor carries it across.
        /// </summary>
        private IDeviceConfiguration _cachedDeviceConfig;

        /// <summary>
        /// Set true by FromDevice, or by Deserialize when it recognises the identifier and finds a
        /// large enough header. It is false on a default instance and after Read fails.
        /// </summary>
        public bool IsValid { get; private set; }

        public RawParameterFileType FileType
        {
            get
            {
                // Both optimised schema identifiers map to Optimised, and OpfSchema tells them
                // apart. An unmatched identifier, including the zero of a default header, gives
                // Unknown.
                switch (Identifier)
                {
                    case RawParFileId:
                        return RawParameterFileType.Normal;
                    case DiffParFileId:
                        return RawParameterFileType.DifferenceFromDefault;
                    case MacroFileId:
                        return RawParameterFileType.Macro;
                    case OptimisedParFileId0:
                    case OptimisedParFileId1:
                        return RawParameterFileType.Optimised;
                }
                return RawParameterFileType.Unknown;
            }
        }

        private bool IsOpfFile
        {
            // Compares only the upper three bytes, so both schema identifiers, and any other low
            // byte, count as optimised.
            get { return (Identifier & 0xFFFFFF00) == OptimisedParFileId0; }
        }

        /// <summary>
        /// 0 or 1 once read from an optimised file. Serialize picks the optimised layout by this
        /// value, not by the identifier.
        /// </summary>
        public int OpfSchema { get; set; }

        public bool IsDifferenceFromDefault
        {
            // PAR files always count; optimised files count only when DefaultsPreviouslyLoaded is
            // non-zero; MAC and RPF never do.
            get { return IsValid && (Identifier == DiffParFileId || (IsOpfFile && DefaultsPreviouslyLoaded != 0)); }
        }

        public bool HasDeviceInfo
        {
            // RPF headers carry only the identifier, so they have no device information.
            get { return IsValid && (Identifier == DiffParFileId || Identifier == MacroFileId || IsOpfFile); }
        }

        public bool Bootable
        {
            // Only a Cloning value of 4 counts as bootable; the setter writes 4 or 0, replacing
            // any other value.
            get { return HasDeviceInfo && Cloning == 4; }
            set { Cloning = (uint)(value ? 4 : 0); }
        }

        public int FullDatabaseVersion
        {
            // Inverts the packing done in FromDevice: DatabaseVersion 0x0102 and
            // DatabaseCustomisationVersion 0x0304 give 1*1000000 + 2*10000 + 3*100 + 4 = 1020304.
            get { return ((int)DatabaseVersion >> 8) * 1000000 + (((int)DatabaseVersion & 0xFF) * 10000) + (((int)DatabaseCustomisationVersion >> 8) * 100) + ((int)DatabaseCustomisationVersion & 0xFF); }
        }

        /// <summary>
        /// Builds a header from a device configuration. Model, mode and region fall back to
        /// fallbackConfiguration when the device lacks them. Drive family, version and slots are
        /// only filled for drives. Throws on a null device or an unsupported type.
        /// </summary>
        public static RawParameterFileHeader FromDevice(IDeviceConfiguration device, RawParameterFileType type, IDeviceConfiguration fallbackConfiguration = null, bool useNormalDuty = false, int opfSchema = -1)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            uint identifier;

            switch (type)
            {
                case RawParameterFileType.Normal:
                    {
                        // RPF headers carry no device fields, so the device is not inspected
                        // further.
                        return new RawParameterFileHeader { Identifier = RawParFileId, IsValid = true };
                    }
                case RawParameterFileType.Macro:
                    identifier = MacroFileId;
                    break;
                case RawParameterFileType.DifferenceFromDefault:
                    identifier = DiffParFileId;
                    break;
                case RawParameterFileType.Optimised:
                    // -1 means the caller made no choice; any non-zero schema selects the schema 1
                    // identifier.
                    if (opfSchema == -1)
                    {
                        opfSchema = RawParameterFile.DefaultOpfSchema;
                    }

                    identifier = opfSchema == 0 ? OptimisedParFileId0 : OptimisedParFileId1;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }

            var header = new RawParameterFileHeader { Identifier = identifier, OpfSchema = opfSchema };
            
            var model = device.Model ?? fallbackConfiguration?.Model;
            var mode = device.Mode ?? fallbackConfiguration?.Mode;
            var region = device.Region ?? fallbackConfiguration?.Region;

            if (model != null)
            {
                // GetBaseValueString supplies "0.0" for a missing or non-constant property. The
                // decimal-place count comes from GetCurrentRatingDPs, which is 3 for every
                // optimised file.
                FixedPointValue hdRating = default(FixedPointValue), ndRating = default(FixedPointValue), fsc = default(FixedPointValue);
                var family = device.Classifier?.Family?.Value ?? 0;
                FixedPointValue.TryParse(GetBaseValueString(model, "HDDriveRatedCurrentA"), NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(family, CurrentRating.HeavyDuty, type), out hdRating);
                FixedPointValue.TryParse(GetBaseValueString(model, "NDDriveRatedCurrentA"), NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(family, CurrentRating.NormalDuty, type), out ndRating);
                FixedPointValue.TryParse(GetBaseValueString(model, "FullScaleCurrentKc"), NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(family, CurrentRating.FullScaleKc, type), out fsc);
                // A model without a normal-duty rating reuses the heavy-duty string in its place,
                // parsed with the normal-duty decimal places.
                if (ndRating.Value == 0)
                {
                    FixedPointValue.TryParse(GetBaseValueString(model, "HDDriveRatedCurrentA"), NumberFormatInfo.InvariantInfo, GetCurrentRatingDPs(family, CurrentRating.NormalDuty, type), out ndRating);
                }

                // A multiplier above 1 scales all three ratings before the conversion to uint; a
                // multiplier of 1 or less leaves them unscaled.
                if (model.Multiplier > 1)
                {
                    header.MaximumHeavyDutyRating = (uint)(hdRating.Value * model.Multiplier);
                    header.MaximumRatedCurrent = (uint)(ndRating.Value * model.Multiplier);
                    header.FullScaleCurrent = (uint)(fsc.Value * model.Multiplier);
                }
                else
                {
                    header.MaximumHeavyDutyRating = (uint)hdRating.Value;
                    header.MaximumRatedCurrent = (uint)ndRating.Value;
                    header.FullScaleCurrent = (uint)fsc.Value;
                }
                // Gives code 0 when the family or the voltage has no entry in the tables.
                header.VoltageRating = GetDeviceVoltageCode(device.Classifier, model);

            }

            if (mode != null)
            {
                header.DriveMode = (uint)mode.Value;
            }

            if (region != null)
            {
                header.DefaultsPreviouslyLoaded = (uint)region.Value;
            }

            if (device.Classifier != null && device.Classifier.DeviceType == DeviceType.Drive)
            {
                if (device.Classifier.Family != null)
                    header.DriveFamily = (uint)device.Classifier.Family.Value;

                if (device.Classifier.Product != null)
                    header.DriveDerivative = (uint)device.Classifier.Product.Value;

                // The version value holds the database version in its upper decimal digits. For
                // example, 1020304 gives 102, which packs to (1 << 8) + 2 = 0x0102. The low four
                // digits pack the same way into the customisation version.
                var record = device.Version.Value;

                int databaseVersion = record / 10000;

                int customisationVersion = record % 10000;

                // Continuing the example: 102 / 100 = 1 and 102 % 100 = 2, while a customisation
                // part of 304 packs to (3 << 8) + 4 = 0x0304.
                header.DatabaseVersion = (uint)(((databaseVersion / 100) << 8) + (databaseVersion % 100));
                header.DatabaseCustomisationVersion = (uint)(((customisationVersion / 100) << 8) + (customisationVersion % 100));
                
                // Keyed by slot number; Dictionary.Add throws if two slots report the same number.
                var slotConfigs = new Dictionary<int, IDeviceConfiguration>();

                // A file-slot accessor on the device wins. Otherwise the device's ISlotAccessor is
                // used, or the fallback's if the device has none, skipping slots with no device.
                if (device is IFileSlotAccessor slotAccessorData)
                {
                    foreach (var slotData in slotAccessorData.Slots)
                        slotConfigs.Add(slotData.SlotNumber, slotData);
                }
                else
                {
                    var slotAccessor = device as ISlotAccessor ?? fallbackConfiguration as ISlotAccessor;
                    if (slotAccessor != null)
                    {
                        foreach (var slot in slotAccessor.Slots)
                        {
                            if (slot.Device != null)
                                slotConfigs.Add(slot.Number, slot.Device);
                        }
                    }
                }

                // Only slots 1 to 4 that have a product value are recorded; other slot numbers are
                // ignored, and slots not recorded keep an id of zero.
                foreach (var slot in slotConfigs)
                {
                    if (slot.Value.Classifier != null && slot.Value.Classifier.Product != null)
                    {
                        switch (slot.Key)
                        {
                            case 1:
                                header.Slot1Id = (uint)slot.Value.Classifier.Product.Value;
                                break;
                            case 2:
                                header.Slot2Id = (uint)slot.Value.Classifier.Product.Value;
                                break;
                            case 3:
                                header.Slot3Id = (uint)slot.Value.Classifier.Product.Value;
                                break;
                            case 4:
                                header.Slot4Id = (uint)slot.Value.Classifier.Product.Value;
                                break;
                        }
                    }
                }
            }

            header.IsValid = true;
            return header;
        }

        /// <summary>
        /// Builds the header from the configuration that file.Slot(slotNumber) returns; the other
        /// arguments pass straight through to FromDevice.
        /// </summary>
        public static RawParameterFileHeader FromParameterFile(IParameterFile file, int slotNumber, RawParameterFileType fileType, IDeviceConfiguration fallbackConfiguration = null, bool useNormalDuty = false, int opfSchema = -1)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            return FromDevice(file.Slot(slotNumber), fileType, fallbackConfiguration, useNormalDuty, opfSchema);
        }

        /// <summary>
        /// Opens the file, parses its header and closes the stream. Any exception, such as a
        /// missing file or a short read, yields a default header whose IsValid is false.
        /// </summary>
        public static RawParameterFileHeader Read(string path)
        {
            try
            {
                using (var binaryReader = new EndianBinaryReader(System.IO.File.OpenRead(path)))
                    return Deserialize(binaryReader);
            }
            catch
            {
                return new RawParameterFileHeader();
            }

        }

        /// <summary>
        /// Field-by-field copy; the cached device configuration reference is shared with the source
        /// rather than rebuilt.
        /// </summary>
        public RawParameterFileHeader(RawParameterFileHeader source)
        {
            this.OpfSchema = source.OpfSchema;
            this.DefaultsPreviouslyLoaded = source.DefaultsPreviouslyLoaded;
            this.Version = source.Version;
            this.DriveMode = source.DriveMode;
            this.Cloning = source.Cloning;
            this.MaximumHeavyDutyRating = source.MaximumHeavyDutyRating;
            this.MaximumRatedCurrent = source.MaximumRatedCurrent;
            this.FullScaleCurrent = source.FullScaleCurrent;
            this.VoltageRating = source.VoltageRating;
            this.DriveDerivative = source.DriveDerivative;
            this.Slot1Id = source.Slot1Id;
            this.Slot2Id = source.Slot2Id;
            this.Slot3Id = source.Slot3Id;
            this.Slot4Id = source.Slot4Id;
            this.DriveFamily = source.DriveFamily;
            this.IsValid = source.IsValid;
            this.DatabaseVersion = source.DatabaseVersion;
            this.DatabaseCustomisationVersion = source.DatabaseCustomisationVersion;
            this.Identifier = source.Identifier;
            this.InputPhases = source.InputPhases;
            this.ModelCode = source.ModelCode;
            this._cachedDeviceConfig = source._cachedDeviceConfig;
        }

        /// <summary>
        /// Reads the identifier, then the layout it selects. An unknown identifier returns with
        /// only Identifier set and IsValid false. An optimised header whose stated size is below
        /// the minimum also stays invalid, with nothing read past the size field.
        /// </summary>
        public static RawParameterFileHeader Deserialize(System.IO.BinaryReader reader)
        {
            RawParameterFileHeader header = new RawParameterFileHeader();

            header.Identifier = reader.ReadUInt32();
            // PAR and MAC share one fixed layout: fourteen uint fields in the same order Serialize
            // writes them, then the padding, 80 bytes in all with the identifier.
            if (header.Identifier == MacroFileId || header.Identifier == DiffParFileId)
            {
                header.Version = reader.ReadUInt32();
                header.DriveMode = reader.ReadUInt32();
                header.Cloning = reader.ReadUInt32();
                header.MaximumHeavyDutyRating = reader.ReadUInt32();
                header.MaximumRatedCurrent = reader.ReadUInt32();
                header.FullScaleCurrent = reader.ReadUInt32();
                header.VoltageRating = reader.ReadUInt32();
                header.DefaultsPreviouslyLoaded = reader.ReadUInt32();
                header.DriveDerivative = reader.ReadUInt32();
                header.Slot1Id = reader.ReadUInt32();
                header.Slot2Id = reader.ReadUInt32();
                header.Slot3Id = reader.ReadUInt32();
                header.Slot4Id = reader.ReadUInt32();
                header.DriveFamily = reader.ReadUInt32();
                reader.BaseStream.Seek(HeaderPadding, System.IO.SeekOrigin.Current);
                header.IsValid = true;
            }
            else if (header.Identifier == OptimisedParFileId0)
            {
                // Optimised parameter file format, schema 0
                var headerSize = reader.ReadUInt16();
                header.OpfSchema = 0;

                // Each larger stated size unlocks the next group of fields, and read tracks the
                // bytes consumed, counted the same way as headerSize.
                if (headerSize >= Opf0MinHeaderSize)
                {
                    var read = Opf0MinHeaderSize;
                    header.IsValid = true;
                    header.DriveFamily = reader.ReadByte();
                    header.DriveDerivative = reader.ReadByte();
                    header.DatabaseVersion = reader.ReadUInt16();
                    header.DatabaseCustomisationVersion = reader.ReadUInt16();
                    header.DefaultsPreviouslyLoaded = reader.ReadUInt16();

                    if (headerSize >= Opf0HeaderSizeDriveNoOptions)
                    {
                        header.MaximumRatedCurrent = reader.ReadUInt32();
                        header.VoltageRating = reader.ReadByte();
                        header.DriveMode = reader.ReadByte();

                        // This layout stores only one current, so the heavy-duty rating mirrors
                        // it.
                        header.MaximumHeavyDutyRating = header.MaximumRatedCurrent;

                        read += 6;

                        if (headerSize >= Opf0HeaderSizeDriveWithOptions)
                        {
                            header.Slot1Id = reader.ReadUInt16();
                            header.Slot2Id = reader.ReadUInt16();
                            header.Slot3Id = reader.ReadUInt16();
                            header.Slot4Id = reader.ReadUInt16();
                            read += 8;
                        }
                    }

                    // Skip the rest of the header without reading data, in case there's an extended version
                    if (headerSize > read)
                        reader.BaseStream.Seek(headerSize - read, System.IO.SeekOrigin.Current);
                }
            }
            else if (header.Identifier == OptimisedParFileId1)
            {
                // Optimised parameter file format, schema 1
                var headerSize = reader.ReadUInt16();
                header.OpfSchema = 1;

                if (headerSize >= Opf1MinHeaderSize)
                {
                    var read = Opf1MinHeaderSize;
                    header.IsValid = true;
                    header.DriveFamily = reader.ReadByte();
                    header.DriveDerivative = reader.ReadByte();
                    header.DatabaseVersion = reader.ReadUInt16();
                    header.DefaultsPreviouslyLoaded = reader.ReadByte();

                    // Defences for format wobble and discontinous derivative numbering
                    if ((header.DriveFamily & 0x80) == 0x80)
                    {
                        // For example, a stored family byte 0x81 with derivative 5 becomes family
                        // 100 and derivative 105; Serialize folds them back the other way.
                        header.DriveFamily = (header.DriveFamily & 0x7f) * 100;
                        header.DriveDerivative += header.DriveFamily;
                    }

                    // The drive fields end with the slot count byte, so a stated size of 17 or
                    // less reads none of them.
                    if (headerSize >= Opf1MinDriveHeaderSize)
                    {
                        header.MaximumRatedCurrent = reader.ReadUInt32();
                        header.MaximumHeavyDutyRating = header.MaximumRatedCurrent;

                        read += 4;

                        var packed = reader.ReadByte();
                        header.DriveMode = reader.ReadByte();
                        read += 2;
                        // The low four bits hold the voltage code and bits 4 and 5 the input
                        // phases: for example, 0x32 gives voltage code 2 and 3 phases.
                        header.VoltageRating = packed & 0x0fu;
                        header.InputPhases = (packed >> 4) & 0x03;
                        
                        header.ModelCode = reader.ReadUInt32();
                        read += 4;

                        if (read < headerSize)
                        {

                            // A slot count byte followed by that many ushort ids. Only the first
                            // four ids are kept, but read counts all n.
                            var n = reader.ReadByte();

                            read += (1 + (n * sizeof(ushort)));
                            if (read > headerSize)
                            {
                                // Defend against corrupt / misinterpreted headers
                                header.IsValid = false;
                            }
                            
                            // The ids are still read even when the count overruns the stated size;
                            // the seek below then moves the reader back to the header end.
                            if (n > 0)
                                header.Slot1Id = reader.ReadUInt16();
                            if (n > 1)
                                header.Slot2Id = reader.ReadUInt16();
                            if (n > 2)
                                header.Slot3Id = reader.ReadUInt16();
                            if (n > 3)
                                header.Slot4Id = reader.ReadUInt16();
                        }
                    }

                    // Seeks to absolute position headerSize + 4, which is the header end only when
                    // the identifier began at stream offset 0. The seek both skips extension bytes
                    // that were not read and steps back after an overrun.
                    if (reader.BaseStream.Position != headerSize + 4)
                    {
                        // Skip the rest of the header without reading data, in case there's an extended version
                        reader.BaseStream.Seek(headerSize + 4, System.IO.SeekOrigin.Begin);
                    }
                }
            }
            else if (header.Identifier == RawParFileId)
            {
                // RPF headers carry nothing after the identifier.
                header.IsValid = true;
            }
            
            return header;
        }

        /// <summary>
        /// Throws on an invalid header. Otherwise writes the layout that FileType and OpfSchema
        /// select, mirroring Deserialize; an Unknown file type writes nothing.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            if (!IsValid)
            {
                throw new InvalidOperationException("Header is not valid");
            }

            if (FileType == RawParameterFileType.Normal)
            {
                writer.Write(RawParFileId);
            }
            else if (FileType == RawParameterFileType.Macro || FileType == RawParameterFileType.DifferenceFromDefault)
            {
                // Field order must match Deserialize exactly; the padding is written as zero
                // bytes.
                writer.Write((FileType == RawParameterFileType.Macro) ? MacroFileId : DiffParFileId);
                writer.Write(Version);
                writer.Write(DriveMode);
                writer.Write(Cloning);
                writer.Write(MaximumHeavyDutyRating);
                writer.Write(MaximumRatedCurrent);
                writer.Write(FullScaleCurrent);
                writer.Write(VoltageRating);
                writer.Write(DefaultsPreviouslyLoaded);
                writer.Write(DriveDerivative);
                writer.Write(Slot1Id);
                writer.Write(Slot2Id);
                writer.Write(Slot3Id);
                writer.Write(Slot4Id);
                writer.Write(DriveFamily);
                writer.Write(new byte[HeaderPadding]);
            }
            else if (FileType == RawParameterFileType.Optimised && OpfSchema == 0)
            {
                // Slot ids are written only when at least one is non-zero. The stated size of 16
                // or 24 must equal the bytes written after the identifier so that readers can skip
                // extensions.
                var withOptions = Slot1Id != 0 || Slot2Id != 0 || Slot3Id != 0 || Slot4Id != 0;

                writer.Write(OptimisedParFileId0);

                writer.Write(withOptions ? (ushort)Opf0HeaderSizeDriveWithOptions : (ushort)Opf0HeaderSizeDriveNoOptions);
                // Fields are narrowed to the widths that Deserialize reads back.
                writer.Write((byte)DriveFamily);
                writer.Write((byte)DriveDerivative);
                writer.Write((ushort)DatabaseVersion);
                writer.Write((ushort)DatabaseCustomisationVersion);
                writer.Write((ushort)DefaultsPreviouslyLoaded);
                writer.Write(MaximumRatedCurrent);
                writer.Write((byte)VoltageRating);
                writer.Write((byte)DriveMode);

                if (withOptions)
                {
                    writer.Write((ushort)Slot1Id);
                    writer.Write((ushort)Slot2Id);
                    writer.Write((ushort)Slot3Id);
                    writer.Write((ushort)Slot4Id);
                }
            }
            else if (FileType == RawParameterFileType.Optimised && OpfSchema == 1)
            {
                var family = DriveFamily;
                var derivative = DriveDerivative;
                var isDrive = false;
                int headerSize, optionSlotCount;

                // Defend against wobblyness in Drive parameter file format - fold family into derivative
                if (DriveFamily >= 100)
                {
                    // For example, family 100 with derivative 105 is written as family byte 0x81
                    // and derivative 5, which Deserialize turns back into 100 and 105. These
                    // headers end after the region byte, with a size of 7.
                    family = (family / 100) | 0x80;
                    derivative = derivative % 100;
                    isDrive = true;
                    headerSize = Opf1MinHeaderSize;
                    optionSlotCount = 0;
                }
                else
                {
                    headerSize = Opf1MinDriveHeaderSize;
                    optionSlotCount = 4;

                    // Counts slots up to the last non-zero id, dropping only trailing zeros. For
                    // example, Slot2Id = 7 with slots 3 and 4 at zero gives a count of 2 and a
                    // size of 18 + 2*2 = 22, and Slot1Id is written even if it is zero.
                    if (Slot4Id == 0)
                    {
                        optionSlotCount--;
                        if (Slot3Id == 0)
                        {
                            optionSlotCount--;
                            if (Slot2Id == 0)
                            {
                                optionSlotCount--;
                                if (Slot1Id == 0)
                                {
                                    optionSlotCount--;
                                }
                            }
                        }
                    }

                    if (optionSlotCount > 0)
                    {
                        headerSize += optionSlotCount * sizeof(ushort);
                    }
                }

                writer.Write(OptimisedParFileId1);

                writer.Write((ushort)headerSize);
                writer.Write((byte)family);
                writer.Write((byte)derivative);
                writer.Write((ushort)DatabaseVersion);
                writer.Write((byte)DefaultsPreviouslyLoaded);
                if (!isDrive)
                {
                    writer.Write(MaximumRatedCurrent);
                    // Packs the voltage code into bits 0 to 3 and InputPhases from bit 4 up, where
                    // Deserialize unpacks them.
                    writer.Write((byte)((VoltageRating & 0x0f) + (InputPhases << 4)));
                    writer.Write((byte)DriveMode);
                    writer.Write(ModelCode);

                    // The count byte is written even when it is 0, matching the 18-byte drive form
                    // that Deserialize expects.
                    writer.Write((byte)optionSlotCount);
                    if (optionSlotCount > 0)
                        writer.Write((ushort)Slot1Id);
                    if (optionSlotCount > 1)
                        writer.Write((ushort)Slot2Id);
                    if (optionSlotCount > 2)
                        writer.Write((ushort)Slot3Id);
                    if (optionSlotCount > 3)
                        writer.Write((ushort)Slot4Id);
                }
            }
        }

        /// <summary>
        /// Gives the decimal places passed to FixedPointValue.TryParse in FromDevice and to PValue
        /// in GetModel. It is always 3 for optimised files; otherwise it is 2 only for heavy-duty
        /// ratings of families 1 and 3, and 3 for everything else.
        /// </summary>
        private static int GetCurrentRatingDPs(int family, CurrentRating c, RawParameterFileType pfType)
        {
            if (pfType == RawParameterFileType.Optimised)
            {
                return 3;
            }

            switch (family)
            {
                case 0:
                    return 3;
                case 1:
                case 3:
                    return c == CurrentRating.HeavyDuty ? 2 : 3;
                case 2:
                    return 3;
            }

            return 3;
        }

        /// <summary>
        /// Returns gtDps for family 0, olympianDps for families 1 and 3, and 3 for other families
        /// or when the family is missing.
        /// </summary>
        private static int SetCurrentRatingDPs(IClassifier classifier, int gtDps, int olympianDps)
        {
            var dpCount = 3;
            if (classifier != null && classifier.Family != null)
            {
                switch (classifier.Family.Value)
                {
                    case 0:
                        dpCount = gtDps;
                        break;
                    case 1:
                    case 3:
                        dpCount = olympianDps;
                        break;
                }
            }
            return dpCount;
        }

        /// <summary>
        /// Maps a model voltage to the code stored in VoltageRating; ActualVoltage holds the
        /// reverse tables. Family 0 codes 200, 400, 575 and 690 V as 0 to 3, while families 1 to 3
        /// code 110 V as 0 and shift the rest up by one, so 400 V is code 1 or 2 depending on the
        /// family.
        /// </summary>
        private static uint GetDeviceVoltageCode(IClassifier classifier, IModel model)
        {
            var voltage = 0;
            if (classifier != null && classifier.Family != null)
            {
                if (model != null)
                {
                    switch (classifier.Family.Value)
                    {
                        case 0:
                            switch (model.Voltage)
                            {
                                case 200:
                                    voltage = 0;
                                    break;
                                case 400:
                                    voltage = 1;
                                    break;
                                case 575:
                                    voltage = 2;
                                    break;
                                case 690:
                                    voltage = 3;
                                    break;
                            }
                            break;
                        case 1:
                        case 2:
                        case 3:
                            switch (model.Voltage)
                            {
                                case 110:
                                    voltage = 0;
                                    break;
                                case 200:
                                    voltage = 1;
                                    break;
                                case 400:
                                    voltage = 2;
                                    break;
                                case 575:
                                    voltage = 3;
                                    break;
                                case 690:
                                    voltage = 4;
                                    break;
                            }
                            break;
                    }
                }
            }
            return (uint)voltage;
        }

        /// <summary>
        /// Reads the property's base value in invariant culture; "0.0" takes its place when the
        /// property is absent or is not a constant.
        /// </summary>
        private static string GetBaseValueString(IModel model, string propertyName)
        {
            var property = model.Property(propertyName) as IConstantValueProperty;

            if (property != null)
            {
                return property.BaseValue.ToString(CultureInfo.InvariantCulture);
            }

            return "0.0";
        }

        /// <summary>
        /// Converts VoltageRating back to volts according to DriveFamily, the reverse of
        /// GetDeviceVoltageCode. It returns 0 for RPF headers, unknown codes or families outside 0
        /// to 3, and does not check IsValid.
        /// </summary>
        public int ActualVoltage
        {
            get
            {
                var voltage = 0;

                if (FileType == RawParameterFileType.Normal)
                    return 0;

                switch (DriveFamily)
                {
                    case 0:
                        switch (VoltageRating)
                        {
                            case 0:
                                voltage = 200;
                                break;
                            case 1:
                                voltage = 400;
                                break;
                            case 2:
                                voltage = 575;
                                break;
                            case 3:
                                voltage = 690;
                                break;
                        }
                        break;
                    case 1:
                    case 2:
                    case 3:
                        switch (VoltageRating)
                        {
                            case 0:
                                voltage = 110;
                                break;
                            case 1:
                                voltage = 200;
                                break;
                            case 2:
                                voltage = 400;
                                break;
                            case 3:
                                voltage = 575;
                                break;
                            case 4:
                                voltage = 690;
                                break;
                        }
                        break;
                }

                return voltage;
            }
        }

        /// <summary>
        /// Returns null for invalid or RPF headers. The first call builds and caches a
        /// configuration, so override arguments on later calls are ignored; because the header is a
        /// struct, the cache stays only in the instance the call ran on.
        /// </summary>
        public IDeviceConfiguration GetDeviceConfiguration(IClassifier overridingClassifier = null, IModel overridingModel = null)
        {
            if (!IsValid || FileType == RawParameterFileType.Normal)
            {
                return null;
            }

            if (_cachedDeviceConfig != null)
            {
                return _cachedDeviceConfig;
            }

            _cachedDeviceConfig = new DeviceConfiguratonInfo(this, overridingClassifier, overridingModel);

            return _cachedDeviceConfig;
        }

        /// <summary>
        /// Builds a fresh model on each call. The stored ratings are turned back into strings with
        /// the decimal places GetCurrentRatingDPs gives for this family and file type, and the
        /// voltage comes from ActualVoltage.
        /// </summary>
        public IModel GetModel()
        {
            if (!IsValid || FileType == RawParameterFileType.Normal)
            {
                return null;
            }

            return new Model
            {
                HDDriveRatedCurrentA = new PValue(MaximumHeavyDutyRating, GetCurrentRatingDPs((int)this.DriveFamily, CurrentRating.HeavyDuty, FileType)).ToString(CultureInfo.InvariantCulture),
                NDDriveRatedCurrentA = new PValue(MaximumRatedCurrent, GetCurrentRatingDPs((int)this.DriveFamily, CurrentRating.NormalDuty, FileType)).ToString(CultureInfo.InvariantCulture),
                FullScaleCurrentKc = new PValue(FullScaleCurrent, GetCurrentRatingDPs((int)this.DriveFamily, CurrentRating.FullScaleKc, FileType)).ToString(CultureInfo.InvariantCulture),
                Voltage = ActualVoltage,
                Value = ModelCode
            };
        }

        /// <summary>
        /// Optimised headers list fields specific to that layout, such as phases and model code;
        /// PAR and MAC headers list version, cloning and all three ratings.
        /// </summary>
        public override string ToString()
        {
            if (!IsValid)
                return "Invalid header";

            switch (FileType)
            {
                case RawParameterFileType.Normal:
                    return "Binary File Header: Type=RPF";
                case RawParameterFileType.Optimised:
                    return
                        $"Binary File Header: Type=OPF, Family={DriveFamily}, Derivative={DriveDerivative}, DBVer={DatabaseVersion}, DriveMode={DriveMode}, LastDef={DefaultsPreviouslyLoaded}, Voltage={VoltageRating}, ph={InputPhases}, RatedCurrent={MaximumRatedCurrent}, ModelCode={ModelCode}, Slot1={Slot1Id}, Slot2={Slot2Id}, Slot3={Slot3Id}, Slot4={Slot4Id}";
                default:
                    return
                        $"Binary File Header: Type={(FileType == RawParameterFileType.Macro ? "MAC" : "PAR")}, Family={DriveFamily}, Derivative={DriveDerivative}, Version={Version}, Cloning={Cloning}Drive Mode={DriveMode}, LastDef={DefaultsPreviouslyLoaded}, Voltage={VoltageRating}, MaxHDCurrentRating={MaximumHeavyDutyRating}, MaxNDCurrentRating={MaximumRatedCurrent}, FullScaleCurrentKc={FullScaleCurrent}, Slot1={Slot1Id}, Slot2={Slot2Id}, Slot3={Slot3Id}, Slot4={Slot4Id},  ";
            }
        }
    }
}
