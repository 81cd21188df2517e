/*
 * Reads, builds and writes binary drive parameter files in three record layouts (normal, macro or
 * difference-from-default, and optimised), and converts them to and from the higher-level
 * parameter file model. A file is a header followed by records kept in _parameters. The header's
 * file type picks which record class is deserialised. Each record is serialised or deserialised
 * together with the record before it, so list order is part of the format. Macro and difference
 * files may carry trailing option-slot blocks, each a complete raw file stored in Slots. Factory
 * methods filter source parameters with IsParameterEligibleForWriting, and the Convert, AddTo and
 * Merge methods copy records back into an IParameterFile.
 */
using System.Collections.Generic;
using System.IO;
using System;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.IO;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Raw.Opf;
using FenveZa.Parameters.Raw.Par;
using FenveZa.Parameters.Raw.Rpf;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
using System.Linq;
namespace FenveZa.Parameters.Raw
{
    /// <summary>
    /// Holds one raw file: a header, its ordered records and, for option slots, nested raw files
    /// keyed by slot number. Records added through either AddParameter overload or through Read use
    /// the record class that matches _type.
    /// </summary>
    public class RawParameterFile
    {
        /// <summary>
        /// Records in file order. WriteToStream and GetData pass each record the one written before
        /// it, and Read decodes each record with its predecessor, so the order of this list is
        /// significant.
        /// </summary>
        private readonly List<RawParameterRecord> _parameters = new List<RawParameterRecord>();

        /// <summary>
        /// Set at construction or taken from the header on read. It decides which record class
        /// AddParameter accepts and how WriteToStream ends the file.
        /// </summary>
        private RawParameterFileType _type;

        /// <summary>
        /// The constructors do not assign this. The factories, Read and the FileHeader setter do.
        /// </summary>
        private RawParameterFileHeader _header;

        public IEnumerable<RawParameterRecord> RawParameters => _parameters;

        public int NumberOfParameters => _parameters.Count;

        public RawParameterFileType FileType => _type;

        /// <summary>
        /// Reads as false and ignores writes when the header is not valid, so setting it on such a
        /// file has no effect.
        /// </summary>
        public bool Bootable
        {
            get
            {
                if (_header.IsValid)
                {
                    return _header.Bootable;
                }
                return false;
            }
            set
            {
                if (_header.IsValid)
                {
                    _header.Bootable = value;
                }
            }
        }

        public RawParameterFileHeader FileHeader
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
            }
        }

        /// <summary>
        /// Option-slot files keyed by slot number. Because the list is sorted, WriteToStream writes
        /// them in ascending slot order and the converters copy them in that order.
        /// </summary>
        public SortedList<int, RawParameterFile> Slots { get; }

        /// <summary>
        /// Builds a new configuration from the header on every get, with both optional arguments
        /// passed as null.
        /// </summary>
        public IDeviceConfiguration DeviceConfiguration
        {
            get
            {
                return _header.GetDeviceConfiguration(null, null);
            }
        }

        public static int DefaultOpfSchema { get; set; } = 1;


        /// <summary>
        /// The three named factories only fix the file type. Records and the header are supplied
        /// later through AddParameter and FileHeader.
        /// </summary>
        public static RawParameterFile DifferenceFromDefaultFile()
        {
            return new RawParameterFile(RawParameterFileType.DifferenceFromDefault);
        }

        public static RawParameterFile MacroFile()
        {
            return new RawParameterFile(RawParameterFileType.Macro);
        }

        public static RawParameterFile Standard()
        {
            return new RawParameterFile(RawParameterFileType.Normal);
        }

        /// <summary>
        /// Reads the file at once through the filename constructor, so IO and format errors surface
        /// here.
        /// </summary>
        public static RawParameterFile Load(string file)
        {
            return new RawParameterFile(file);
        }

        /// <summary>
        /// Starts with no records, no slots and type Unknown. In that state
        /// AddParameter(IParameter) stores ParParameterRecord, and AddParameter(RawParameterRecord)
        /// stores nothing.
        /// </summary>
        public RawParameterFile()
        {
            Slots = new SortedList<int, RawParameterFile>();
            _type = RawParameterFileType.Unknown;
        }

        public RawParameterFile(RawParameterFileType fileType)
            : this()
        {
            _type = fileType;
        }

        public RawParameterFile(string filename)
            : this()
        {
            Read(filename);
        }

        /// <summary>
        /// Parses an in-memory image. ReadOptionData uses this for each option-slot block, so a
        /// slot's bytes must begin with that slot's own header.
        /// </summary>
        public RawParameterFile(byte[] buffer)
            : this()
        {
            using (MemoryStream input = new MemoryStream(buffer))
            {
                using (EndianBinaryReader reader = new EndianBinaryReader(input))
                {
                    Read(reader);
                }
            }
        }

        public static RawParameterFile CreateFromParameterFile(IParameterFile file)
        {
            // Only DifferenceFromDefault keeps its type. Every other source type, Standard
            // included, becomes Macro.
            RawParameterFileType fileType = ((file.FileType == ParameterFileType.DifferenceFromDefault) ? RawParameterFileType.DifferenceFromDefault : RawParameterFileType.Macro);
            return CreateFromParameterFile(file, fileType);
        }

        /// <summary>
        /// Returns null for Normal and Unknown layouts. The main file holds slot 0. Each option
        /// slot becomes a nested file of type Normal, or Optimised when the main file is Optimised,
        /// so macro and difference files carry normal-layout slot files. A slot number repeated in
        /// file.Slots makes SortedList.Add throw.
        /// </summary>
        public static RawParameterFile CreateFromParameterFileWithOptions(IParameterFile file, RawParameterFileType fileType, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (fileType != RawParameterFileType.DifferenceFromDefault && fileType != RawParameterFileType.Macro && fileType != RawParameterFileType.Optimised)
            {
                return null;
            }
            RawParameterFile rawParameterFile = CreateFromParameterFile(file, fileType, 0, filter);
            foreach (IFileSlotData slot in file.Slots)
            {
                RawParameterFile value = CreateFromParameterFile(file, (fileType == RawParameterFileType.Optimised) ? fileType : RawParameterFileType.Normal, slot.SlotNumber, filter);
                rawParameterFile.Slots.Add(slot.SlotNumber, value);
            }
            return rawParameterFile;
        }

        /// <summary>
        /// Like the overload above, but prefers the reference device. Slot 0 is built from the
        /// file's data with referenceDevice supplying metadata. Each option slot uses the device
        /// fitted in the same slot of referenceDevice when its classifier matches the slot's,
        /// ignoring version. Otherwise it falls back to building from the file alone.
        /// referenceDevice is dereferenced for every slot, so it must be non-null whenever the file
        /// has slots.
        /// </summary>
        public static RawParameterFile CreateFromParameterFileWithOptions(IParameterFile file, RawParameterFileType fileType, IDevice referenceDevice, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (fileType != RawParameterFileType.DifferenceFromDefault && fileType != RawParameterFileType.Macro && fileType != RawParameterFileType.Optimised)
            {
                return null;
            }
            RawParameterFile rawParameterFile = CreateFromParameters(file.Slot(0), fileType, referenceDevice, filter);
            RawParameterFileType slotFileType = ((fileType == RawParameterFileType.Optimised) ? fileType : RawParameterFileType.Normal);
            foreach (IFileSlotData slot in file.Slots)
            {
                IDevice device = referenceDevice.Slot(slot.SlotNumber).Device;
                RawParameterFile value;
                if (device != null && Classifier.EqualsIgnoreVersion(device.Classifier, slot.Classifier))
                {
                    value = CreateFromParameters(slot, slotFileType, device, filter);
                }
                else
                {
                    value = CreateFromParameterFile(file, slotFileType, slot.SlotNumber, filter);
                }
                rawParameterFile.Slots.Add(slot.SlotNumber, value);
            }
            return rawParameterFile;
        }

        /// <summary>
        /// Builds a single raw file for one slot. The header comes from the file and slot number.
        /// Each eligible parameter of that slot is then wrapped in the record class for fileType:
        /// Rpf for Normal, Opf for Optimised, Par for anything else. slotNumber is limited to
        /// 0..255, the range of the single byte WriteToStream stores per slot. A slot the file
        /// lacks yields a header-only file with no records.
        /// </summary>
        public static RawParameterFile CreateFromParameterFile(IParameterFile file, RawParameterFileType fileType, int slotNumber = 0, ParameterFilter filter = ParameterFilter.Cloneable, int opfSchema = -1)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            if (slotNumber < 0 || slotNumber > 255)
            {
                throw new ArgumentOutOfRangeException("slotNumber");
            }
            RawParameterFile rawParameterFile = new RawParameterFile(fileType)
            {
                _header = RawParameterFileHeader.FromParameterFile(file, slotNumber, fileType, null, useNormalDuty: false, opfSchema)
            };
            IFileSlotData fileSlotData = file.Slot(slotNumber);
            if (fileSlotData != null)
            {
                foreach (IParameter parameter in fileSlotData.Parameters)
                {
                    if (!IsParameterEligibleForWriting(parameter, filter))
                    {
                        continue;
                    }
                    switch (fileType)
                    {
                        case RawParameterFileType.Normal:
                            rawParameterFile.AddParameter(new RpfParameterRecord(parameter));
                            break;
                        case RawParameterFileType.Optimised:
                            rawParameterFile.AddParameter(new OpfParameterRecord(parameter));
                            break;
                        default:
                            rawParameterFile.AddParameter(new ParParameterRecord(parameter));
                            break;
                    }
                }
            }
            return rawParameterFile;
        }

        /// <summary>
        /// The header comes from the device, and each parameter is filtered against its own
        /// metadata and current value. A null entry in the sequence is skipped by the eligibility
        /// check rather than throwing.
        /// </summary>
        public static RawParameterFile CreateFromParameters(IDevice device, IEnumerable<IParameter> parameters, RawParameterFileType fileType, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            RawParameterFile rawParameterFile = new RawParameterFile(fileType)
            {
                _header = RawParameterFileHeader.FromDevice(device, fileType, null, useNormalDuty: false, -1)
            };
            foreach (IParameter parameter in parameters)
            {
                if (!IsParameterEligibleForWriting(parameter, filter))
                {
                    continue;
                }
                switch (fileType)
                {
                    case RawParameterFileType.Normal:
                        rawParameterFile.AddParameter(new RpfParameterRecord(parameter));
                        break;
                    case RawParameterFileType.Optimised:
                        rawParameterFile.AddParameter(new OpfParameterRecord(parameter));
                        break;
                    default:
                        rawParameterFile.AddParameter(new ParParameterRecord(parameter));
                        break;
                }
            }
            return rawParameterFile;
        }

        /// <summary>
        /// Builds with the default Cloneable filter and writes the file at once, without option
        /// slots. An IO error in Write propagates, so no object is returned in that case.
        /// </summary>
        public static RawParameterFile CreateFromParameters(IDevice device, IEnumerable<IParameter> parameters, RawParameterFileType fileType, string fileName)
        {
            RawParameterFile rawParameterFile = CreateFromParameters(device, parameters, fileType);
            rawParameterFile.Write(fileName);
            return rawParameterFile;
        }

        /// <summary>
        /// Filters each data parameter against the metadata of the matching reference parameter
        /// (writeable, visible, cloneable, default and so on) but uses the data parameter's value.
        /// When there is no reference device, or it has no parameter with that menu and number, the
        /// data parameter serves as its own reference. Macro and difference files store the data
        /// parameter. Optimised and normal files store the reference parameter paired with the data
        /// value.
        /// </summary>
        public static RawParameterFile CreateFromParameters(IFileSlotData dataDevice, RawParameterFileType fileType, IDevice referenceDevice, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (dataDevice == null)
            {
                throw new ArgumentNullException("dataDevice");
            }
            RawParameterFile rawParameterFile = new RawParameterFile(fileType)
            {
                _header = RawParameterFileHeader.FromDevice(dataDevice, fileType, referenceDevice, useNormalDuty: false, -1)
            };
            if (fileType == RawParameterFileType.Macro)
            {
                foreach (IParameter parameter in dataDevice.Parameters)
                {
                    IParameter referenceParameter = ((referenceDevice != null) ? (referenceDevice.Parameter(parameter.MenuNumber, parameter.Number) ?? parameter) : parameter);
                    if (IsParameterEligibleForWriting(referenceParameter, filter, parameter.Value))
                    {
                        rawParameterFile.AddParameter(new ParParameterRecord(parameter));
                    }
                }
            }
            else if (fileType == RawParameterFileType.DifferenceFromDefault)
            {
                foreach (IParameter parameter in dataDevice.Parameters)
                {
                    IParameter referenceParameter = ((referenceDevice != null) ? (referenceDevice.Parameter(parameter.MenuNumber, parameter.Number) ?? parameter) : parameter);
                    if (IsParameterEligibleForWriting(referenceParameter, filter, parameter.Value))
                    {
                        rawParameterFile.AddParameter(new ParParameterRecord(parameter));
                    }
                }
            }
            else if (fileType == RawParameterFileType.Optimised)
            {
                foreach (IParameter parameter in dataDevice.Parameters)
                {
                    IParameter referenceParameter = ((referenceDevice != null) ? (referenceDevice.Parameter(parameter.MenuNumber, parameter.Number) ?? parameter) : parameter);
                    if (IsParameterEligibleForWriting(referenceParameter, filter, parameter.Value))
                    {
                        rawParameterFile.AddParameter(new OpfParameterRecord(referenceParameter, parameter.Value));
                    }
                }
            }
            else
            {
                foreach (IParameter parameter in dataDevice.Parameters)
                {
                    IParameter referenceParameter = ((referenceDevice != null) ? (referenceDevice.Parameter(parameter.MenuNumber, parameter.Number) ?? parameter) : parameter);
                    if (IsParameterEligibleForWriting(referenceParameter, filter, parameter.Value))
                    {
                        rawParameterFile.AddParameter(new RpfParameterRecord(referenceParameter, parameter.Value));
                    }
                }
            }
            return rawParameterFile;
        }

        public static RawParameterFile FromArray(byte[] data)
        {
            return new RawParameterFile(data);
        }

        /// <summary>
        /// Reads from the stream's current position to its end. The stream must report Length,
        /// because the read loops compare Position with it.
        /// </summary>
        public static RawParameterFile FromStream(Stream stream)
        {
            using (EndianBinaryReader reader = new EndianBinaryReader(stream))
            {
                RawParameterFile rawParameterFile = new RawParameterFile();
                rawParameterFile.Read(reader);
                return rawParameterFile;
            }
        }

        public void Read(string filename)
        {
            // The parameter list and the option slots are cleared, so a second read starts
            // afresh.
            _parameters.Clear();
            Slots.Clear();
            using (FileStream input = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                using (EndianBinaryReader reader = new EndianBinaryReader(input, ByteOrder.BigEndian))
                {
                    Read(reader);
                }
            }
        }

        /// <summary>
        /// Reads the header first, then the records in the layout the header names. _type is
        /// overwritten from the header, so the object reports the type it actually read. The
        /// size-swap flag is fixed here, from a valid header with DriveFamily 1, and affects only
        /// option-slot sizes.
        /// </summary>
        private void Read(EndianBinaryReader reader)
        {
            _header = RawParameterFileHeader.Deserialize(reader);
            _type = _header.FileType;
            bool sizeIsLittleEndian = _header.IsValid && _header.DriveFamily == 1;
            switch (_header.FileType)
            {
                case RawParameterFileType.Normal:
                    {
                        // Each normal record is decoded with the previous one passed in. A null
                        // return ends the list before the end of the stream.
                        RawParameterRecord previousParameter = null;
                        while (reader.BaseStream.Position < reader.BaseStream.Length)
                        {
                            previousParameter = RpfParameterRecord.Deserialize(reader, previousParameter);
                            if (previousParameter == null)
                            {
                                break;
                            }
                            _parameters.Add(previousParameter);
                        }
                        break;
                    }
                case RawParameterFileType.DifferenceFromDefault:
                case RawParameterFileType.Macro:
                    {
                        // A record with menu 0 and parameter 0 ends the list and is not stored.
                        // Its value packs the first option slot into the bits above 16 and that
                        // slot's byte size into the low 16 bits. For example, 0x00020040 gives
                        // slot 2 and size 0x40, which is 64 bytes. A slot of 0 means no option
                        // data is read.
                        int slot = 0;
                        int size = 0;
                        while (reader.BaseStream.Position < reader.BaseStream.Length)
                        {
                            ParParameterRecord parParameterRecord = ParParameterRecord.Deserialize(reader);
                            if (parParameterRecord.Menu == 0 && parParameterRecord.Parameter == 0)
                            {
                                slot = (int)parParameterRecord.Value >> 16;
                                size = (int)parParameterRecord.Value & 0xFFFF;
                                break;
                            }
                            _parameters.Add(parParameterRecord);
                        }
                        if (slot > 0)
                        {
                            ReadOptionData(reader, slot, size, sizeIsLittleEndian);
                        }
                        break;
                    }
                case RawParameterFileType.Optimised:
                    {
                        // After the null that ends an optimised list, one more byte is consumed.
                        // WriteToStream ends these files with two 0xFF bytes.
                        OpfParameterRecord parameter = null;
                        while (reader.BaseStream.Position < reader.BaseStream.Length)
                        {
                            parameter = OpfParameterRecord.Deserialize(reader, parameter);
                            if (parameter == null)
                            {
                                reader.ReadByte();
                                break;
                            }
                            _parameters.Add(parameter);
                        }
                        break;
                    }
                default:
                    // When this throws, _header and _type already hold the values read from the
                    // header.
                    throw ParameterFileLoadException.RawFileTypeException;
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file of that name.
        /// </summary>
        public void Write(string filename, bool includeOptions = false)
        {
            using (FileStream output = new FileStream(filename, FileMode.Create))
            {
                WriteToStream(output, includeOptions);
            }
        }

        /// <summary>
        /// Writes the header and records, each record given its predecessor as when reading.
        /// Optimised files end with two 0xFF bytes and never carry option slots, whatever
        /// includeOptions says. With includeOptions set, three zero bytes come next. Then each slot
        /// writes a byte with its number, a 16-bit size, and its own header and records from
        /// GetData. When there are no slots, three more zero bytes are written instead. Without
        /// includeOptions, the par list ends only at the end of the stream, which Read accepts.
        /// </summary>
        public void WriteToStream(Stream stream, bool includeOptions = false)
        {
            using (EndianBinaryWriter writer = new EndianBinaryWriter(stream))
            {
                _header.Serialize(writer);
                // Uses the same condition as Read, so slot sizes are swapped the same way in both
                // directions.
                bool sizeIsLittleEndian = _header.IsValid && _header.DriveFamily == 1;
                RawParameterRecord rawParameterRecord = null;
                foreach (RawParameterRecord parameter in _parameters)
                {
                    parameter.Serialize(writer, rawParameterRecord);
                    rawParameterRecord = parameter;
                }
                if (_type == RawParameterFileType.Optimised)
                {
                    writer.Write(new byte[2] { 255, 255 });
                    return;
                }
                if (includeOptions)
                {
                    byte[] slotData = null;
                    writer.Write(new byte[3]);
                    if (Slots.Count > 0)
                    {
                        foreach (KeyValuePair<int, RawParameterFile> slot in Slots)
                        {
                            // Padding goes before every slot except the first, so the last slot
                            // block is never padded.
                            if (slotData != null)
                            {
                                // Pads so that each slot block (3 bytes of number and size, plus
                                // data, plus padding) is a multiple of 16 bytes. For 10 data
                                // bytes, padding is 13 - 10 = 3, giving 16. For 15 bytes it is 13
                                // - 15 = -2, raised to 14, giving 32. ReadOptionData skips the
                                // same amount.
                                int padding = 13 - slotData.Length % 16;
                                if (padding < 0)
                                {
                                    padding += 16;
                                }
                                writer.Write(new byte[padding]);
                            }
                            int key = slot.Key;
                            slotData = slot.Value.GetData();
                            writer.Write((byte)key);
                            // With the flag set, the two bytes of the length are swapped before
                            // writing: 64 (0x0040) is written as 0x4000, which ReadOptionData
                            // swaps back. A slot image's length must fit in 16 bits.
                            ushort value = (ushort)((!sizeIsLittleEndian) ? slotData.Length : (((slotData.Length & 0xFF) << 8) + (slotData.Length >> 8 & 0xFF)));
                            writer.Write(value);
                            writer.Write(slotData);
                        }
                    }
                    else
                    {
                        writer.Write(new byte[3]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the exact bytes WriteToStream produces, collected in a growable buffer.
        /// </summary>
        public byte[] ToArray(bool includeOptions = false)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                WriteToStream(memoryStream, includeOptions);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Serialises only the header and records: no terminator, option data or nested slots. This
        /// is the image stored inside a parent's slot block and later parsed by the byte-array
        /// constructor.
        /// </summary>
        private byte[] GetData()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (EndianBinaryWriter writer = new EndianBinaryWriter(memoryStream))
                {
                    _header.Serialize(writer);
                    RawParameterRecord rawParameterRecord = null;
                    foreach (RawParameterRecord parameter in _parameters)
                    {
                        parameter.Serialize(writer, rawParameterRecord);
                        rawParameterRecord = parameter;
                    }
                }
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Builds an in-memory parameter file without saving it. Normal files become Standard.
        /// Macro and difference files carry raw values, get a classifier, region, mode and model
        /// derived from header fields, and get the options the header names. Optimised files take
        /// Macro or DifferenceFromDefault from the header and also record the full database
        /// version. Any other type returns null before slots are looked at.
        /// </summary>
        public IParameterFile ConvertToParameterFile(ParameterSerialisationOptions seropts = ParameterSerialisationOptions.IncludeDefaultOptional)
        {
            ParameterFile parameterFile = new ParameterFile
            {
                ParameterSerialisationOptions = seropts
            };
            parameterFile.Create();
            if (_type == RawParameterFileType.Normal)
            {
                parameterFile.FileType = ParameterFileType.Standard;
                parameterFile.ParameterSerialisationOptions = seropts;
                // The loop casts each record to RpfParameterRecord. That holds for records added
                // through AddParameter or Read on a Normal file; any other record class makes the
                // cast throw.
                foreach (RpfParameterRecord parameter in _parameters)
                {
                    parameterFile.AddParameter(parameter.AsParameter);
                }
            }
            else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
            {
                parameterFile.FileType = ((_type == RawParameterFileType.Macro) ? ParameterFileType.Macro : ParameterFileType.DifferenceFromDefault);
                parameterFile.ParameterValuesAreRaw = true;
                // Family and product numbers come from the header, with empty names.
                parameterFile.Classifier = new Classifier(-1, -1, -1)
                {
                    Family = new Family(string.Empty, (int)_header.DriveFamily),
                    Product = new Product(string.Empty, (int)_header.DriveDerivative),
                    DeviceType = DeviceType.Drive
                };
                parameterFile.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
                parameterFile.Mode = new Mode(string.Empty, _header.DriveMode);
                parameterFile.Model = _header.GetModel();
                foreach (ParParameterRecord parameter in _parameters)
                {
                    parameterFile.AddParameter(parameter.AsParameter);
                }
                AddHeaderOptions(parameterFile);
            }
            else if (_type == RawParameterFileType.Optimised)
            {
                parameterFile.FileType = (_header.IsDifferenceFromDefault ? ParameterFileType.DifferenceFromDefault : ParameterFileType.Macro);
                parameterFile.ParameterSerialisationOptions = seropts;
                parameterFile.Classifier = new Classifier(-1, -1, -1)
                {
                    Family = new Family(string.Empty, (int)_header.DriveFamily),
                    Product = new Product(string.Empty, (int)_header.DriveDerivative),
                    DeviceType = DeviceType.Drive,
                    Version = new Devices.Implementation.Version("", _header.FullDatabaseVersion)
                };
                parameterFile.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
                parameterFile.Mode = new Mode(string.Empty, _header.DriveMode);
                parameterFile.Model = _header.GetModel();
                foreach (RawParameterRecord parameter in _parameters)
                {
                    parameterFile.AddParameter(parameter.AsParameter);
                }
            }
            else
            {
                return null;
            }
            // Only slots the converted file already has, and whose nested file is Normal or
            // Optimised, receive parameters. Their values are marked not raw, unlike the main
            // macro or difference data.
            foreach (KeyValuePair<int, RawParameterFile> slot in Slots)
            {
                IFileSlotData fileSlotData = parameterFile.Slot(slot.Key);
                RawParameterFile value = slot.Value;
                parameterFile.ParameterSerialisationOptions = seropts;
                if (fileSlotData == null || (value.FileType != RawParameterFileType.Normal && value.FileType != RawParameterFileType.Optimised))
                {
                    continue;
                }
                fileSlotData.ParameterValuesAreRaw = false;
                foreach (RawParameterRecord parameter in value._parameters)
                {
                    fileSlotData.AddParameter(parameter.AsParameter);
                }
            }
            return parameterFile;
        }

        /// <summary>
        /// Converts as the overload above does, but saves to filename and returns the save status.
        /// Types other than Normal, Macro, DifferenceFromDefault and Optimised return
        /// Serialise_Failed_Invalid_FileDataType without saving.
        /// </summary>
        public ParameterFileStatus ConvertToParameterFile(string filename, ParameterSerialisationOptions seropts = ParameterSerialisationOptions.IncludeDefaultOptional)
        {
            ParameterFile parameterFile = new ParameterFile();
            parameterFile.Create(filename);
            if (_type == RawParameterFileType.Normal)
            {
                parameterFile.FileType = ParameterFileType.Standard;
                parameterFile.ParameterSerialisationOptions = seropts;
                foreach (RawParameterRecord parameter in _parameters)
                {
                    parameterFile.AddParameter(parameter.AsParameter);
                }
            }
            else
            {
                if (_type != RawParameterFileType.Macro && _type != RawParameterFileType.DifferenceFromDefault && _type != RawParameterFileType.Optimised)
                {
                    return ParameterFileStatus.Serialise_Failed_Invalid_FileDataType;
                }
                // Macro stays Macro and DifferenceFromDefault stays DifferenceFromDefault.
                // Optimised becomes DifferenceFromDefault when the header says so, and Standard
                // otherwise.
                parameterFile.FileType = ((_type == RawParameterFileType.Macro) ? ParameterFileType.Macro : ((_type != RawParameterFileType.Optimised || _header.IsDifferenceFromDefault) ? ParameterFileType.DifferenceFromDefault : ParameterFileType.Standard));
                // Only optimised values are marked as not raw.
                parameterFile.ParameterValuesAreRaw = _type != RawParameterFileType.Optimised;
                parameterFile.Classifier = new Classifier(-1, -1, -1)
                {
                    Family = new Family(string.Empty, (int)_header.DriveFamily),
                    Product = new Product(string.Empty, (int)_header.DriveDerivative),
                    DeviceType = DeviceType.Drive
                };
                parameterFile.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
                parameterFile.Mode = new Mode(string.Empty, _header.DriveMode);
                parameterFile.Model = _header.GetModel();
                foreach (RawParameterRecord parameter in _parameters)
                {
                    parameterFile.AddParameter(parameter.AsParameter);
                }
                AddHeaderOptions(parameterFile);
            }
            AddSlotParameters(parameterFile, seropts);
            return parameterFile.SaveAs(filename);
        }

        /// <summary>
        /// Uses referenceParameterSet to give records full parameter metadata. When the set is also
        /// an IDeviceConfiguration, its classifier, model, mode and region are used as well.
        /// </summary>
        public ParameterFileStatus ConvertToParameterFile(string filename, IParameters referenceParameterSet, ParameterSerialisationOptions seropts = ParameterSerialisationOptions.IncludeDefaultOptional)
        {
            ParameterFile parameterFile = new ParameterFile
            {
                ParameterSerialisationOptions = seropts
            };
            parameterFile.Create(filename);
            IDeviceConfiguration deviceConfiguration = referenceParameterSet as IDeviceConfiguration;
            if (_type == RawParameterFileType.Normal)
            {
                parameterFile.FileType = ParameterFileType.Standard;
                if (deviceConfiguration != null)
                {
                    parameterFile.Classifier = deviceConfiguration.Classifier;
                    parameterFile.Model = deviceConfiguration.Model;
                    parameterFile.Mode = deviceConfiguration.Mode;
                    parameterFile.Region = deviceConfiguration.Region;
                }
                // Minimal serialisation skips the reference lookup, so every record is added bare
                // through AsParameter.
                bool useReference = seropts != ParameterSerialisationOptions.Minimal;
                foreach (RpfParameterRecord record in _parameters)
                {
                    IParameter parameter = (useReference ? referenceParameterSet[record.Menu, record.Parameter] : null);
                    if (parameter != null)
                    {
                        // Copies the reference parameter and overrides only its value with the
                        // record's.
                        parameterFile.AddParameter(new Parameter(parameter, true, false)
                        {
                            Value = record.ValueAsPValue
                        });
                    }
                    else
                    {
                        parameterFile.AddParameter(record.AsParameter);
                    }
                }
            }
            else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
            {
                parameterFile.FileType = ((_type == RawParameterFileType.Macro) ? ParameterFileType.Macro : ParameterFileType.DifferenceFromDefault);
                Classifier classifier = new Classifier(-1, -1, -1)
                {
                    Family = new Family(string.Empty, (int)_header.DriveFamily),
                    Product = new Product(string.Empty, (int)_header.DriveDerivative),
                    DeviceType = DeviceType.Drive
                };
                // The reference classifier replaces the header-derived one only when they match
                // ignoring version. The reference model is used only when CompareModels finds the
                // same voltage and current. Otherwise the header values are kept.
                parameterFile.Classifier = ((deviceConfiguration != null && classifier.EqualsIgnoreVersion(deviceConfiguration.Classifier)) ? deviceConfiguration.Classifier : classifier);
                IModel model = _header.GetModel();
                parameterFile.Model = ((deviceConfiguration != null && CompareModels(model, deviceConfiguration.Model)) ? deviceConfiguration.Model : model);
                parameterFile.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
                parameterFile.Mode = new Mode(string.Empty, _header.DriveMode);
                // Each raw value is decoded with the reference parameter's precision and sign.
                // Records that have no reference parameter are dropped.
                foreach (ParParameterRecord record in _parameters)
                {
                    IParameter parameter = referenceParameterSet[record.Menu, record.Parameter];
                    if (parameter != null)
                    {
                        parameterFile.AddParameter(new Parameter(parameter, false, false)
                        {
                            Value = record.ValueAsPValueWithPrecision(parameter.Precision, parameter.Signed)
                        });
                    }
                }
                AddHeaderOptions(parameterFile);
            }
            AddSlotParameters(parameterFile, seropts);
            return parameterFile.SaveAs(filename);
        }

        /// <summary>Adds the options the header names for slots 1 to 4.</summary>
        private void AddHeaderOptions(ParameterFile parameterFile)
        {
            if (_header.Slot1Id > 0)
            {
                int slotId = (int)_header.Slot1Id;
                // The classifier takes the id rounded down to a multiple of 100, then the id
                // itself: an id of 412 gives 400 and 412. A slot id of 0 adds no option.
                parameterFile.AddOption(1, new Classifier(slotId - slotId % 100, slotId, -1)
                {
                    DeviceType = DeviceType.SlotOption
                });
            }
            if (_header.Slot2Id > 0)
            {
                int slotId = (int)_header.Slot2Id;
                parameterFile.AddOption(2, new Classifier(slotId - slotId % 100, slotId, -1)
                {
                    DeviceType = DeviceType.SlotOption
                });
            }
            if (_header.Slot3Id > 0)
            {
                int slotId = (int)_header.Slot3Id;
                parameterFile.AddOption(3, new Classifier(slotId - slotId % 100, slotId, -1)
                {
                    DeviceType = DeviceType.SlotOption
                });
            }
            if (_header.Slot4Id > 0)
            {
                int slotId = (int)_header.Slot4Id;
                parameterFile.AddOption(4, new Classifier(slotId - slotId % 100, slotId, -1)
                {
                    DeviceType = DeviceType.SlotOption
                });
            }
        }

        /// <summary>Adds each normal or optimised option slot file's parameters to its slot of the converted file.</summary>
        private void AddSlotParameters(ParameterFile parameterFile, ParameterSerialisationOptions seropts)
        {
            foreach (KeyValuePair<int, RawParameterFile> slot in Slots)
            {
                IFileSlotData fileSlotData = parameterFile.Slot(slot.Key);
                RawParameterFile value = slot.Value;
                if (fileSlotData == null || (value.FileType != RawParameterFileType.Normal && value.FileType != RawParameterFileType.Optimised))
                {
                    continue;
                }
                // Slot values are marked not raw even when the main file's values are raw.
                fileSlotData.ParameterValuesAreRaw = false;
                fileSlotData.ParameterSerialisationOptions = seropts;
                foreach (RawParameterRecord parameter in value._parameters)
                {
                    fileSlotData.AddParameter(parameter.AsParameter);
                }
            }
        }

        /// <summary>
        /// Uses the device as both identity and reference set. A null device passes null for both,
        /// so macro and difference records are added with their raw values.
        /// </summary>
        public ParameterFileStatus AddToParameterFile(string parameterFile, IDevice referenceDevice, int slotNumber)
        {
            IClassifier classifier = ((referenceDevice != null) ? referenceDevice.Classifier : null);
            return AddToParameterFile(parameterFile, classifier, referenceDevice, slotNumber);
        }

        public ParameterFileStatus AddToParameterFile(IParameterFile parameterFile, IDevice referenceDevice, int slotNumber)
        {
            IClassifier classifier = ((referenceDevice != null) ? referenceDevice.Classifier : null);
            return AddToParameterFile(parameterFile, classifier, referenceDevice, slotNumber);
        }

        /// <summary>
        /// Loads the target if it exists, returning the load status on failure, or starts a new
        /// file. It then replaces the slot's data and saves under the same name.
        /// </summary>
        public ParameterFileStatus AddToParameterFile(string parameterFile, IClassifier classifier, IParameters referenceParameterSet, int slotNumber)
        {
            ParameterFile loadedFile = new ParameterFile();
            if (File.Exists(parameterFile))
            {
                ParameterFileStatus parameterFileStatus = loadedFile.Load(parameterFile);
                if (parameterFileStatus != ParameterFileStatus.Serialise_Succesful)
                {
                    return parameterFileStatus;
                }
            }
            else
            {
                loadedFile.Create();
            }
            // The in-memory overload either succeeds or throws, so its status needs no check here.
            AddToParameterFile(loadedFile, classifier, referenceParameterSet, slotNumber);
            return loadedFile.SaveAs(parameterFile);
        }

        /// <summary>
        /// Replaces a slot's contents. An existing slot is cleared, a missing option slot is added,
        /// and the classifier is set, even to null. Slot 0 must already exist, because only slots
        /// above 0 are created. Normal and optimised records go in as they are. Macro and
        /// difference records take precision and sign from the reference set and are dropped when
        /// absent from it, or are added raw when no reference set is given.
        /// </summary>
        public ParameterFileStatus AddToParameterFile(IParameterFile parameterFile, IClassifier classifier, IParameters referenceParameterSet, int slotNumber)
        {
            if (parameterFile == null)
            {
                throw new ArgumentNullException("parameterFile");
            }
            // An existing slot is cast to IModifiableParameterSet to clear it, so it must
            // implement that interface.
            IFileSlotData fileSlotData = parameterFile.Slot(slotNumber);
            if (fileSlotData == null)
            {
                if (slotNumber > 0)
                {
                    fileSlotData = parameterFile.AddOption(slotNumber, classifier);
                }
                if (fileSlotData == null)
                {
                    throw new InvalidOperationException("Unable to get parameter file device slot");
                }
            }
            else
            {
                ((IModifiableParameterSet)fileSlotData).Clear();
            }
            fileSlotData.Classifier = classifier;
            if (_type == RawParameterFileType.Normal || _type == RawParameterFileType.Optimised)
            {
                foreach (RawParameterRecord parameter in _parameters)
                {
                    fileSlotData.AddParameter(parameter.AsParameter);
                }
            }
            else if (referenceParameterSet != null)
            {
                foreach (ParParameterRecord record in _parameters)
                {
                    IParameter referenceParameter = referenceParameterSet[record.Menu, record.Parameter];
                    if (referenceParameter != null)
                    {
                        fileSlotData.AddParameter(new Parameter(record.Menu, record.Parameter, record.ValueAsPValueWithPrecision(referenceParameter.Precision, referenceParameter.Signed)));
                    }
                }
            }
            else
            {
                foreach (ParParameterRecord record in _parameters)
                {
                    fileSlotData.AddParameter(record.AsParameter);
                }
            }
            return ParameterFileStatus.Serialise_Succesful;
        }

        /// <summary>
        /// Works like AddToParameterFile, but keeps the slot's existing parameters and replaces the
        /// classifier only when one is given. For macro and difference records, precision comes
        /// from referenceParameterSet or, without one, from the slot's own parameter with the same
        /// menu and number. Records with neither source are added raw instead of dropped.
        /// </summary>
        public ParameterFileStatus MergeIntoParameterFile(IParameterFile parameterFile, int slotNumber = 0, IClassifier classifier = null, IParameters referenceParameterSet = null)
        {
            if (parameterFile == null)
            {
                throw new ArgumentNullException("parameterFile");
            }
            IFileSlotData fileSlotData = parameterFile.Slot(slotNumber);
            if (fileSlotData == null)
            {
                if (slotNumber > 0)
                {
                    fileSlotData = parameterFile.AddOption(slotNumber, classifier);
                }
                if (fileSlotData == null)
                {
                    throw new InvalidOperationException("Unable to get parameter file device slot");
                }
            }
            if (classifier != null)
            {
                fileSlotData.Classifier = classifier;
            }
            if (_type == RawParameterFileType.Normal || _type == RawParameterFileType.Optimised)
            {
                foreach (RawParameterRecord record in _parameters)
                {
                    fileSlotData.AddParameter(record.AsParameter);
                }
            }
            else
            {
                foreach (ParParameterRecord record in _parameters)
                {
                    IParameter parameter = ((referenceParameterSet != null) ? referenceParameterSet[record.Menu, record.Parameter] : fileSlotData.Parameter(record.Menu, record.Parameter));
                    if (parameter != null)
                    {
                        fileSlotData.AddParameter(new Parameter(record.Menu, record.Parameter, record.ValueAsPValueWithPrecision(parameter.Precision, parameter.Signed)));
                    }
                    else
                    {
                        fileSlotData.AddParameter(record.AsParameter);
                    }
                }
            }
            return ParameterFileStatus.Serialise_Succesful;
        }

        public override string ToString()
        {
            return $"RawParFile: {_header}. NumPars={NumberOfParameters}";
        }

        /// <summary>
        /// Wraps the parameter in the record class for the current type. Macro,
        /// DifferenceFromDefault and Unknown all get ParParameterRecord. No filtering happens here.
        /// </summary>
        public void AddParameter(IParameter par)
        {
            if (_type == RawParameterFileType.Optimised)
            {
                _parameters.Add(new OpfParameterRecord(par));
            }
            else if (_type == RawParameterFileType.Normal)
                _parameters.Add(new RpfParameterRecord(par));
            else
                _parameters.Add(new ParParameterRecord(par));
        }

        /// <summary>
        /// Adds only the parameters that pass the filter. Null entries are skipped.
        /// </summary>
        public void AddParameters(IEnumerable<IParameter> pars, ParameterFilter filter)
        {
            foreach (IParameter par in pars)
            {
                if (IsParameterEligibleForWriting(par, filter))
                {
                    AddParameter(par);
                }
            }
        }

        /// <summary>
        /// Returns the first record with menu m and parameter p, so any later duplicates are
        /// ignored. An absent parameter gives a PValue with status Invalid rather than null.
        /// </summary>
        public PValue GetParameterValue(int m, int p)
        {
            return RawParameters.FirstOrDefault((RawParameterRecord pr) => pr.Menu == m && pr.Parameter == p)?.ValueAsPValue ?? new PValue(ValueStatus.Invalid);
        }

        /// <summary>
        /// Stores a record only when its class matches the file type, and reports whether it did.
        /// An Unknown file stores nothing. The factories ignore this result.
        /// </summary>
        internal bool AddParameter(RawParameterRecord par)
        {
            bool result = false;
            if (_type == RawParameterFileType.Normal && par is RpfParameterRecord)
            {
                _parameters.Add(par);
                result = true;
            }
            else if ((_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault) && par is ParParameterRecord)
            {
                _parameters.Add(par);
                result = true;
            }
            else if (_type == RawParameterFileType.Optimised && par is OpfParameterRecord)
            {
                _parameters.Add(par);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Checks the parameter against its own current value.
        /// </summary>
        private static bool IsParameterEligibleForWriting(IParameter p, ParameterFilter filter)
        {
            if (p == null)
            {
                return false;
            }
            return IsParameterEligibleForWriting(p, filter, p.Value);
        }

        /// <summary>
        /// Applies the filter flags in order; any failure returns false or clears eligibility. None
        /// accepts every non-null parameter. A read-only parameter passes only with
        /// IncludeNonZeroReadOnly and a non-zero Value of its own. Invisible parameters need
        /// IncludeNonVisible, and menu 0 needs IncludeMenuZero. Cloneable requires p.Cloneable.
        /// NonDefault keeps a value that differs from a usable default, or any value when there is
        /// none. NoDownload parameters need IncludeNoDownload.
        /// </summary>
        private static bool IsParameterEligibleForWriting(IParameter p, ParameterFilter filter, PValue value)
        {
            if (p == null)
            {
                return false;
            }
            if (filter == ParameterFilter.None)
            {
                return true;
            }
            if (!p.Writeable && ((filter & ParameterFilter.IncludeNonZeroReadOnly) == 0 || p.Value == (PValue)decimal.Zero))
            {
                return false;
            }
            if (!p.Visible && (filter & ParameterFilter.IncludeNonVisible) == 0)
            {
                return false;
            }
            bool eligible = p.MenuNumber > 0 || (filter & ParameterFilter.IncludeMenuZero) != 0;
            if (eligible && (filter & ParameterFilter.Cloneable) != 0)
            {
                eligible = p.Cloneable;
            }
            if (eligible && (filter & ParameterFilter.NonDefault) != 0)
            {
                // For example, with NonDefault set, a value of 5 against a default of 5 is dropped
                // and against a default of 4 is kept. A parameter flagged NoDefault, or whose
                // default's status is not OK, is kept.
                eligible = ((!p.NoDefault && p.Default.StatusOk) ? value != p.Default : true);
            }
            if (eligible && (filter & ParameterFilter.IncludeNoDownload) == 0)
            {
                eligible = !p.NoDownload;
            }
            return eligible;
        }

        /// <summary>
        /// Reads slot blocks until a slot number of 0 or the end of the stream. Each block's size
        /// is byte-swapped when the header asks for it, so 0x4000 becomes 0x0040, or 64 bytes. The
        /// bytes are parsed as a complete raw file and stored under the slot number. Between blocks
        /// it skips the same padding WriteToStream adds, then reads the next slot byte and 16-bit
        /// size.
        /// </summary>
        private void ReadOptionData(EndianBinaryReader reader, int slot, int size, bool sizeIsLittleEndian)
        {
            while (slot > 0)
            {
                if (sizeIsLittleEndian)
                {
                    size = ((size & 0xFF) << 8) + ((size & 0xFF00) >> 8);
                }
                byte[] buffer = new byte[size];
                reader.Read(buffer, 0, size);
                RawParameterFile value = new RawParameterFile(buffer);
                // SortedList.Add throws if the same slot number appears twice.
                Slots.Add(slot, value);
                if (reader.BaseStream.Position == reader.BaseStream.Length)
                {
                    break;
                }
                // Uses the writer's formula: a 64-byte block gives 13 - 0 = 13, so 3 + 64 + 13 =
                // 80 bytes, a multiple of 16.
                int padding = 13 - size % 16;
                if (padding < 0)
                {
                    padding += 16;
                }
                reader.BaseStream.Seek(padding, SeekOrigin.Current);
                slot = reader.ReadByte();
                size = reader.ReadUInt16();
            }
        }

        /// <summary>
        /// Treats two models as equal when both exist, their voltages match, and both full-scale
        /// current strings parse, in invariant culture, to the same decimal. So "1.50" and "1.5"
        /// are equal, while an unparsable string makes the models differ.
        /// </summary>
        private bool CompareModels(IModel m1, IModel m2)
        {
            if (m1 == null || m2 == null)
            {
                return false;
            }
            if (m1.Voltage != m2.Voltage)
            {
                return false;
            }
            if (decimal.TryParse(m1.FullScaleCurrentKc, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out var result) && decimal.TryParse(m2.FullScaleCurrentKc, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out var result2))
            {
                return result == result2;
            }
            return false;
        }
    }
}
