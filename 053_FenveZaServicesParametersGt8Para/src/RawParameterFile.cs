using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.ParameterFile;
using FenveZa.Slots;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    /// <summary>
    /// Represents a parameter file containing parameters
    /// </summary>
    public class RawParameterFile
    {
        /// <summary>
        /// Every entry matches _type, as AddParameter enforces. Order matters because records are
        /// serialised against the previous one.
        /// </summary>
        private readonly List<ParameterRecord> _parameters = new List<ParameterRecord>();

        private RawParameterFileType _type;

        private ParameterFileHeader _header;

        /// <summary>
        /// Initializes a new instance of the <see cref="RawParameterFile" /> class.
        /// </summary>
        public RawParameterFile()
        {
            // SortedList keeps slot numbers ascending, so Write emits slot blocks in slot order.
            Slots = new SortedList<int, RawParameterFile>();
            _type = RawParameterFileType.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawParameterFile" /> class.
        /// </summary>
        /// <param name="fileType">Type of the file.</param>
        public RawParameterFile(RawParameterFileType fileType)
            : this()
        {
            _type = fileType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawParameterFile" /> class.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public RawParameterFile(string filename)
            : this()
        {
            Read(filename);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawParameterFile" /> class.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        public RawParameterFile(byte[] buffer)
            : this()
        {
            // This is how slot blocks are read back from a parent file: each blob holds a full
            // header and its records.
            using (var ms = new MemoryStream(buffer))
            {
                using (var reader = new EndianBinaryReader(ms))
                {
                    Read(reader);
                }
            }
        }

        /// <summary>
        /// Gets the number of parameters in this file.
        /// </summary>
        /// <value>The number of parameters.</value>
        public int NumberOfParameters
        {
            get { return _parameters.Count; }
        }

        /// <summary>
        /// Gets the type of the file.
        /// </summary>
        /// <value>The type of the file.</value>
        public RawParameterFileType FileType
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the file should download when the drive boots.
        /// </summary>
        /// <value><c>true</c> if bootable; otherwise, <c>false</c>.</value>
        /// <remarks>
        /// Can only be <c>true</c> for macro-type files and even then the tool may refuse to save
        /// this type of file</remarks>
        public bool Bootable
        {
            get
            {
                // Without a valid header, Bootable reads false and setting it has no effect.
                return _header.IsValid && _header.Bootable;
            }

            set
            {
                if (_header.IsValid)
                {
                    _header.Bootable = value;
                }
            }
        }

        /// <summary>
        /// Gets a collection of files for slots.
        /// The key is the slot number that the
        /// value represents.
        /// </summary>
        public SortedList<int, RawParameterFile> Slots { get; private set; }

        /// <summary>
        /// Creates a new raw parameter representing a difference from default file.
        /// </summary>
        /// <returns>A new <see cref="RawParameterFile" /> instance</returns>
        public static RawParameterFile DifferenceFromDefaultFile()
        {
            return new RawParameterFile(RawParameterFileType.DifferenceFromDefault);
        }

        /// <summary>
        /// Creates a new raw parameter representing a macro file.
        /// </summary>
        /// <returns>A new <see cref="RawParameterFile" /> instance</returns>
        public static RawParameterFile MacroFile()
        {
            return new RawParameterFile(RawParameterFileType.Macro);
        }

        /// <summary>
        /// Creates a new raw parameter representing a normal raw file.
        /// </summary>
        /// <returns>A new <see cref="RawParameterFile" /> instance</returns>
        public static RawParameterFile Standard()
        {
            return new RawParameterFile(RawParameterFileType.Normal);
        }

        /// <summary>
        /// Creates a new raw parameter file using the provided parameter file
        /// with default header information.
        /// </summary>
        /// <param name="file">The parameter file.</param>
        /// <returns>A new <see cref="RawParameterFile" /> instance</returns>
        public static RawParameterFile CreateFromParameterFile(IParameterFile file)
        {
            // Template files map to difference-from-default, and every other kind becomes Normal.
            RawParameterFileType fileType = (file.FileType == ParameterFileType.Template) ? RawParameterFileType.DifferenceFromDefault : RawParameterFileType.Normal;
            return CreateFromParameterFile(file, fileType);
        }

        /// <summary>
        /// Creates a new raw parameter file using the provided parameter file
        /// with default header information and the specified file options
        /// </summary>
        /// <param name="file">The parameter file.</param>
        /// <param name="fileType">Type of the raw parameter file.</param>
        /// <param name="filter">The filter to use when including parameters
        /// in the file.</param>
        /// <returns>
        /// A new <see cref="RawParameterFile" /> instance
        /// </returns>
        public static RawParameterFile CreateFromParameterFileWithOptions(IParameterFile file, RawParameterFileType fileType, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            // Only macro and difference-from-default files carry a slot section, so Normal and
            // Unknown return null instead of a file.
            if (fileType != RawParameterFileType.DifferenceFromDefault && fileType != RawParameterFileType.Macro)
            {
                return null;
            }

            // Convert menu 0
            var result = CreateFromParameterFile(file, fileType, 0, filter);
            foreach (var slot in file.Slots)
            {
                // Ensure there are parameters to process. There may be a free slot or
                // no slot at all in which case we do not need a slot definition here.
                if (slot.Parameters.Any())
                {
                    // Slot sections are always built as Normal files, whatever fileType is.
                    var sf = CreateFromParameterFile(file, RawParameterFileType.Normal, slot.SlotNumber, filter);
                    // A slot whose parameters are all filtered out is left out, so no empty block
                    // is written.
                    if (sf.NumberOfParameters > 0)
                    {
                        result.Slots.Add(slot.SlotNumber, sf);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new raw parameter file using the provided parameter file
        /// with default header information and the specified file options.
        /// Any explicit parameter variants will be matched with their
        /// corresponding mode in the drive.
        /// </summary>
        /// <param name="file">The parameter file.</param>
        /// <param name="fileType">Type of the raw parameter file.</param>
        /// <param name="referenceDevice">The drive to reference when defining
        /// parameter variants and header information.</param>
        /// <param name="filter">The filter to use when including parameters
        /// in the file.</param>
        /// <returns>
        /// A new <see cref="RawParameterFile" /> instance
        /// </returns>
        public static RawParameterFile CreateFromParameterFileWithOptions(IParameterFile file, RawParameterFileType fileType, IDevice referenceDevice, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (fileType != RawParameterFileType.DifferenceFromDefault && fileType != RawParameterFileType.Macro)
            {
                return null;
            }

            // Convert menu 0
            var result = CreateFromParameters(file.Slot(0), fileType, referenceDevice, filter);
            foreach (var slot in file.Slots)
            {
                // Ensure there are parameters to process. There may be a free slot or
                // no slot at all in which case we do not need a slot definition
                if (slot.Parameters.Any())
                {
                    // Is there a drive for this slot? if so are the classifiers compatible
                    // so we can match parameter variants.
                    var drive = referenceDevice.Slot(slot.SlotNumber).Device;

                    // NOTE: #180 - in the case of a Regen Module the internal classifier differs from the
                    // option classifier so we need to ensure we use EqualsIgnoreVersion here
                    var sf = drive != null
                                 && Classifier.EqualsIgnoreVersion(drive.Classifier, slot.Classifier)
                            ? CreateFromParameters(slot, RawParameterFileType.Normal, drive, filter)
                            : CreateFromParameterFile(file, RawParameterFileType.Normal, slot.SlotNumber, filter);

                    if (sf.NumberOfParameters > 0)
                    {
                        result.Slots.Add(slot.SlotNumber, sf);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new raw parameter file  using the provided parameter file
        /// with default header information and a specific slot and options.
        /// </summary>
        /// <param name="file">The parameter file.</param>
        /// <param name="fileType">Type of the raw parameter file.</param>
        /// <param name="slotNumber">The slot number</param>
        /// <param name="filter">The filter to use when including parameters
        /// in the file.</param>
        /// <returns>A new <see cref="RawParameterFile" /> instance</returns>
        public static RawParameterFile CreateFromParameterFile(IParameterFile file, RawParameterFileType fileType, int slotNumber = 0, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (!(file != null)) { throw new System.ArgumentNullException("file"); }
            // Write stores the slot number as a single byte, which is why it is limited to 0 to
            // 255.
            if (!((slotNumber >= 0) && (slotNumber <= 255))) { throw new System.ArgumentOutOfRangeException("slotNumber"); }
            var result = new RawParameterFile(fileType);
            result._header = ParameterFileHeader.FromParameterFile(file, slotNumber, fileType, null, false);
            // A slot missing from the file leaves a header-only result with no parameters.
            var slot = file.Slot(slotNumber);
            if (slot != null)
            {
                foreach (var parameter in slot.Parameters)
                {
                    if (IsParameterEligibleForWriting(parameter, filter))
                    {
                        if (fileType == RawParameterFileType.Normal)
                        {
                            result.AddParameter(new RawParameterRecord(parameter));
                        }
                        else
                        {
                            result.AddParameter(new MacroParameterRecord(parameter));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new raw parameter file from the specified characteristics.
        /// </summary>
        /// <param name="device">The device that hosts the parameters.</param>
        /// <param name="parameters">The parameters to include in the file.</param>
        /// <param name="fileType">Type of the raw parameter file.</param>
        /// <param name="filter">The filter to use when including parameters
        /// in the file.</param>
        /// <returns></returns>
        public static RawParameterFile CreateFromParameters(IDevice device, IEnumerable<IParameter> parameters, RawParameterFileType fileType, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (!(parameters != null)) { throw new System.ArgumentNullException("parameters"); }
            var result = new RawParameterFile(fileType);
            result._header = ParameterFileHeader.FromDevice(device, fileType, null, false);
            foreach (var parameter in parameters)
            {
                if (IsParameterEligibleForWriting(parameter, filter))
                {
                    if (fileType == RawParameterFileType.Normal)
                    {
                        result.AddParameter(new RawParameterRecord(parameter));
                    }
                    else
                    {
                        result.AddParameter(new MacroParameterRecord(parameter));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new raw parameter file using the specified characteristics
        /// and writes the result straight to disk.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameters">The parameters to write.</param>
        /// <param name="fileType">Type of the raw parameter file.</param>
        /// <param name="fileName">Name of the file to write.</param>
        /// <returns>Returns a <see cref="RawParameterFile" /> instance
        /// referencing the written file.</returns>
        public static RawParameterFile CreateFromParameters(IDevice device, IEnumerable<IParameter> parameters, RawParameterFileType fileType, string fileName)
        {
            var result = CreateFromParameters(device, parameters, fileType, ParameterFilter.Cloneable);
            result.Write(fileName);
            return result;
        }

        /// <summary>
        /// Creates a new raw parameter file from the specified characteristics.
        /// The provided device will be referenced to set the parameters to their correct
        /// variant.
        /// </summary>
        /// <param name="dataDevice">The file device contains parameters that
        /// form part of the file.</param>
        /// <param name="fileType">Type of the raw parameter file.</param>
        /// <param name="device">The drive to reference for header information 
        /// and parameter resolution.</param>
        /// <param name="filter">The filter to use when including parameters
        /// in the file.</param>
        /// <returns>A new <see cref="RawParameterFile" /> instance</returns>
        public static RawParameterFile CreateFromParameters(IFileSlotData dataDevice, RawParameterFileType fileType, IDevice device, ParameterFilter filter = ParameterFilter.Cloneable)
        {
            if (!(dataDevice != null)) { throw new System.ArgumentNullException("dataDevice"); }
            var result = new RawParameterFile(fileType);
            result._header = ParameterFileHeader.FromDevice(dataDevice, fileType, device, false);
            if (fileType == RawParameterFileType.Macro)
            {
                IParameter p;
                foreach (var parameter in dataDevice.Parameters)
                {
                    // Eligibility is judged on the device's definition where it has one, so the
                    // device's visible, writeable and cloneable flags decide. The macro record
                    // itself is still built from the file's parameter. A parameter the device does
                    // not know falls back to the file's own definition.
                    p = device == null ? parameter : (device.Parameter(parameter.MenuNumber, parameter.ParamNumber) ?? parameter);
                    if (IsParameterEligibleForWriting(p, filter))
                    {
                        result.AddParameter(new MacroParameterRecord(parameter));
                    }
                }
            }
            else if (fileType == RawParameterFileType.DifferenceFromDefault)
            {
                IParameter p;
                foreach (var parameter in dataDevice.Parameters)
                {
                    p = device == null ? parameter : (device.Parameter(parameter.MenuNumber, parameter.ParamNumber) ?? parameter);
                    if (IsParameterEligibleForWriting(p, filter))
                    {
                        result.AddParameter(new MacroParameterRecord(parameter));
                    }
                }
            }
            else
            {
                IParameter p;
                foreach (var parameter in dataDevice.Parameters)
                {
                    p = device == null ? parameter : (device.Parameter(parameter.MenuNumber, parameter.ParamNumber) ?? parameter);
                    if (IsParameterEligibleForWriting(p, filter))
                    {
                        // Normal records take the device definition together with the value from
                        // the file.
                        result.AddParameter(new RawParameterRecord(p, parameter.Value));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the contents of the specified file.
        /// </summary>
        /// <param name="filename">The filename to read.</param>
        /// <exception>
        /// FormatException - thrown if the file header is invalid
        /// </exception>
        public void Read(string filename)
        {
            _parameters.Clear();
            Slots.Clear();
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new EndianBinaryReader(fs, ByteOrder.BigEndian))
                {
                    Read(reader);
                }
            }
        }

        /// <summary>
        /// Reads the file contents from the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        private void Read(EndianBinaryReader reader)
        {
            _header = ParameterFileHeader.Deserialize(reader);
            _type = _header.FileType;
            // The file type comes from the header alone. Any type other than Normal, Macro or
            // DifferenceFromDefault throws below.
            if (_header.FileType == RawParameterFileType.Normal)
            {
                ParameterRecord lastParameter = null;
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    // Each Normal record is decoded with the previous record passed in, just as
                    // Write and GetData pass the previously written record to Serialize. The order
                    // of _parameters must therefore be kept from building to writing. A Normal
                    // file has no slot section and is read to the end of the stream.
                    lastParameter = RawParameterRecord.Deserialize(reader, lastParameter);
                    _parameters.Add(lastParameter);
                }

                return;
            }

            if (_header.FileType == RawParameterFileType.DifferenceFromDefault
                || _header.FileType == RawParameterFileType.Macro)
            {
                var slot = 0;
                var datalen = 0;
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    var parameter = MacroParameterRecord.Deserialize(reader);
                    if (parameter.Menu == 0 && parameter.Parameter == 0)
                    {
                        // The menu 0, parameter 0 record ends the main list and is not stored.
                        // Bits 16 and up give the first slot number and the low 16 bits the size
                        // of its block. For example, 0x00030120 means slot 3 with a 288-byte
                        // block. A slot of 0 means no slot data follows.
                        slot = ((int)parameter.Value) >> 16;
                        datalen = ((int)parameter.Value) & 0x00FFFF;
                        break;
                    }

                    _parameters.Add(parameter);
                }

                if (slot > 0)
                {
                    ReadOptionData(reader, slot, datalen);
                }

                return;
            }
            
            throw new UnrecognisedFileTypeException();   
        }

        /// <summary>
        /// Writes the file to disk at the specified location.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void Write(string filename)
        {
            // FileMode.Create truncates any existing file at this path.
            using (var fs = new FileStream(filename, FileMode.Create))
            {
                using (var writer = new EndianBinaryWriter(fs))
                {
                    _header.Serialize(writer);
                    ParameterRecord lastParameter = null;
                    foreach (var item in _parameters)
                    {
                        item.Serialize(writer, lastParameter);
                        lastParameter = item;
                    }

                    // Write slot data
                    byte[] lastBuffer = null;
                    if (Slots.Count > 0)
                    {
                        int slot, padding;
                        foreach (var file in Slots)
                        {
                            if (file.Value.NumberOfParameters > 0)
                            {
                                if (lastBuffer == null)
                                {
                                    // Only the first slot block gets three zero bytes in front
                                    // instead of padding. Read leaves the main list at a menu 0,
                                    // parameter 0 record and takes the slot from the bits above 16
                                    // and the length from the low 16 bits of its value. These
                                    // bytes must stay in step with that decoding.
                                    writer.Write(new byte[3]);
                                }
                                else
                                {
                                    // Calc padding to 16 byte boundary
                                    padding = 13 - (lastBuffer.Length % 16);
                                    // The 13 counts the 3 bytes of slot number and length that
                                    // follow. The previous block, its padding and that 3-byte
                                    // header therefore end on a 16-byte boundary, measured from
                                    // the start of the previous block. A 20-byte block gives 13 -
                                    // 4 = 9 bytes of padding, and 20 + 9 + 3 = 32. A 30-byte block
                                    // gives -1, which is raised to 15, and 30 + 15 + 3 = 48.
                                    // ReadOptionData skips padding with the same formula, so the
                                    // two must change together.
                                    if (padding < 0)
                                    {
                                        padding += 16;
                                    }

                                    writer.Write(new byte[padding]);
                                }

                                slot = file.Key;
                                lastBuffer = file.Value.GetData();
                                writer.Write((byte)slot);
                                writer.Write((ushort)lastBuffer.Length);
                                writer.Write(lastBuffer);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns></returns>
        private byte[] GetData()
        {
            // Only the header and records are serialised. A slot file's own Slots are not
            // included, so slot data nests one level deep.
            byte[] bytes = null;
            using (var ms = new MemoryStream())
            {
                using (var writer = new EndianBinaryWriter(ms))
                {
                    _header.Serialize(writer);
                    ParameterRecord lastParameter = null;
                    foreach (var item in _parameters)
                    {
                        item.Serialize(writer, lastParameter);
                        lastParameter = item;
                    }
                }

                bytes = ms.ToArray();
            }

            return bytes;
        }

        /// <summary>
        /// Converts this file to a parameter file instance recognised by
        /// the Drive Utility Library.
        /// </summary>
        /// <returns>A new <see cref="IParameterFile" /></returns>
        public IParameterFile ConvertToParameterFile(ParameterSerialisationOptions seropts = ParameterSerialisationOptions.VisibleWritableParameters)
        {
            var pf = new ParameterFile { ParameterSerialisationOptions = seropts };
            pf.Create();

            if (_type == RawParameterFileType.Normal)
            {
                pf.FileType = ParameterFileType.Standard;
                pf.ParameterSerialisationOptions = seropts;
                foreach (var item in _parameters)
                {
                    pf.AddParameter(((RawParameterRecord)item).AsParameter);
                }
            }
            else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
            {
                pf.FileType = _type == RawParameterFileType.Macro ? ParameterFileType.Macro : ParameterFileType.Template;
                pf.ParameterValuesAreRaw = true;
                pf.Classifier = new Classifier(-1, -1, -1)
                                    {
                                        DeviceType = DeviceType.PowerStructure,
                                        Family = new Family(string.Empty, _header.DriveFamily),
                                        Product = new Product(string.Empty, _header.DriveDerivative)
                                    };
                // The region is built from the header's DefaultsPreviouslyLoaded value.
                pf.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
                pf.Mode = new Mode(string.Empty, _header.DriveMode);
                pf.Model = _header.GetModel();
                foreach (var record in _parameters)
                {
                    pf.AddParameter(((MacroParameterRecord)record).AsParameter);
                }

                AddHeaderOptions(pf);
            }
            else
            {
                // A file of Unknown type gives null.
                return null;
            }

            foreach (var item in Slots)
            {
                var slot = pf.Slot(item.Key);
                var file = item.Value;
                pf.ParameterSerialisationOptions = seropts;
                // Slot data is only attached where the parameter file already has that slot. Slots
                // without one, and slot files that are not Normal, are skipped.
                if (slot != null)     
                {
                    if (file.FileType == RawParameterFileType.Normal)
                    {
                        // Slot files hold Normal records, whose values are not raw, unlike the
                        // macro values in the main list.
                        slot.ParameterValuesAreRaw = false;
                        foreach (var par in file._parameters)
                        {
                            slot.AddParameter(((RawParameterRecord)par).AsParameter);
                        }
                    }
                }
            }

            return pf;
        }

        /// <summary>
        /// Converts to parameter file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public ParameterFileStatus ConvertToParameterFile(string filename, ParameterSerialisationOptions seropts = ParameterSerialisationOptions.VisibleWritableParameters)
        {
            var pf = new ParameterFile();
            pf.Create(filename);
            if (_type == RawParameterFileType.Normal)
            {
                pf.FileType = ParameterFileType.Standard;
                pf.ParameterSerialisationOptions = seropts;
                foreach (var item in _parameters)
                {
                    pf.AddParameter(((RawParameterRecord)item).AsParameter);
                }
            }
            else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
            {
                pf.FileType = _type == RawParameterFileType.Macro ? ParameterFileType.Macro : ParameterFileType.Template;
                pf.ParameterValuesAreRaw = true;
                pf.Classifier = new Classifier(-1, -1, -1)
                {
                    DeviceType = DeviceType.PowerStructure,
                    Family = new Family(string.Empty, _header.DriveFamily),
                    Product = new Product(string.Empty, _header.DriveDerivative)
                };
                pf.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
                pf.Mode = new Mode(string.Empty, _header.DriveMode);
                pf.Model = _header.GetModel();
                foreach (var record in _parameters)
                {
                    pf.AddParameter(((MacroParameterRecord)record).AsParameter);
                }

                AddHeaderOptions(pf);
            }
            else
            {
                // A file of Unknown type gives InvalidFormat and nothing is saved.
                return ParameterFileStatus.InvalidFormat;
            }

            AddSlotParameters(pf, seropts);

            var status = pf.SaveAs(filename);
            return status;
        }

        /// <summary>
        /// Converts to parameter file using the parameters in the 
        /// provided reference parameter set.
        /// </summary>
        /// <param name="filename">The filename</param>
        /// <param name="referenceParameterSet">The reference parameter set.</param>
        /// <param name="seropts">The serialisation options</param>
        /// <returns>Returns the operation status.</returns>
        public ParameterFileStatus ConvertToParameterFile(string filename, IParameters referenceParameterSet, ParameterSerialisationOptions seropts = ParameterSerialisationOptions.VisibleWritableParameters)
        {
            var pf = new ParameterFile{ ParameterSerialisationOptions = seropts };
            pf.Create(filename);
            var device = referenceParameterSet as IDeviceConfiguration;
            if (_type == RawParameterFileType.Normal)
            {
                pf.FileType = ParameterFileType.Standard;
                if (device != null)
                {
                    pf.Classifier = device.Classifier;
                    pf.Model = device.Model;
                    pf.Mode = device.Mode;
                    pf.Region = device.Region;
                }

                // With SaveAllParameters the reference is ignored and each record keeps its own
                // definition.
                var useReference = seropts != ParameterSerialisationOptions.SaveAllParameters;
                IParameter p;
                foreach (var item in _parameters)
                {
                    p = useReference ? referenceParameterSet[item.Menu, item.Parameter] : null;
                    if (p != null)
                    {
                        // Parameters known to the reference take its definition with the value
                        // from the file.
                        pf.AddParameter(new Parameter(p, true, false) { Value = ((RawParameterRecord)item).ValueAsPValue });
                    }
                    else
                    {
                        pf.AddParameter(((RawParameterRecord)item).AsParameter);
                    }
                }
            }
            else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
            {
                pf.FileType = _type == RawParameterFileType.Macro ? ParameterFileType.Macro : ParameterFileType.Template;
                var classifier = new Classifier(-1, -1, -1)
                {
                    DeviceType = DeviceType.PowerStructure,
                    Family = new Family(string.Empty, _header.DriveFamily),
                    Product = new Product(string.Empty, _header.DriveDerivative)
                };

                // The device's classifier replaces the header's only when family and product match
                // ignoring version. The model is replaced only when CompareModels agrees.
                pf.Classifier = device != null && classifier.EqualsIgnoreVersion(device.Classifier) ? device.Classifier : classifier;
                var model = _header.GetModel();
                pf.Model = device != null && CompareModels(model, device.Model) ? device.Model : model;
                pf.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
                pf.Mode = new Mode(string.Empty, _header.DriveMode);
                IParameter p;
                foreach (MacroParameterRecord record in _parameters)
                {
                    p = referenceParameterSet[record.Menu, record.Parameter];
                    // Macro values are raw and need the reference parameter's precision and sign
                    // to convert. Records the reference set does not know are left out.
                    if (p != null)
                    {
                        pf.AddParameter(new Parameter(p, false, false) { Value = record.ValueAsPValue(p.Precision, p.Signed) });
                    }
                }

                AddHeaderOptions(pf);
            }

            AddSlotParameters(pf, seropts);

            var status = pf.SaveAs(filename);
            return status;
        }

        /// <summary>Adds the options the header names for slots 1 to 4.</summary>
        private void AddHeaderOptions(ParameterFile pf)
        {
            // A slot id of 0 means no option is declared for that slot.
            if (_header.Slot1Id > 0)
            {
                var slot1Digits = (int)_header.Slot1Id;
                // The slot id is split at the hundreds for the first argument. For example, an
                // id of 4312 gives 4300 and 4312.
                pf.AddOption(1, new Classifier(slot1Digits - (slot1Digits % 100), slot1Digits, -1) { DeviceType = DeviceType.Option });
            }

            if (_header.Slot2Id > 0)
            {
                var slot2Digits = (int)_header.Slot2Id;
                pf.AddOption(2, new Classifier(slot2Digits - (slot2Digits % 100), slot2Digits, -1) { DeviceType = DeviceType.Option });
            }

            if (_header.Slot3Id > 0)
            {
                var slot3Digits = (int)_header.Slot3Id;
                pf.AddOption(3, new Classifier(slot3Digits - (slot3Digits % 100), slot3Digits, -1) { DeviceType = DeviceType.Option });
            }

            if (_header.Slot4Id > 0)
            {
                var slot4Digits = (int)_header.Slot4Id;
                pf.AddOption(4, new Classifier(slot4Digits - (slot4Digits % 100), slot4Digits, -1) { DeviceType = DeviceType.Option });
            }
        }

        /// <summary>Adds each normal option slot file's parameters to its slot of the converted file.</summary>
        private void AddSlotParameters(ParameterFile pf, ParameterSerialisationOptions seropts)
        {
            foreach (var item in Slots)
            {
                var slot = pf.Slot(item.Key);
                var file = item.Value;
                if (slot != null)
                {
                    if (file.FileType == RawParameterFileType.Normal)
                    {
                        slot.ParameterValuesAreRaw = false;
                        slot.ParameterSerialisationOptions = seropts;
                        foreach (var par in file._parameters)
                        {
                            slot.AddParameter(((RawParameterRecord)par).AsParameter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a device parameters to a parameter file.
        /// </summary>
        /// <param name="parameterFile">The filename of the parameter file to write to.</param>
        /// <param name="referenceDevice">The reference device.</param>
        /// <param name="slotNumber">The slot number of the option.</param>
        /// <returns>Returns the write operation status.</returns>
        /// <exception>ArgumentNullException:parameterFile</exception>
        /// <exception>InvalidOperationException:Unable to load parameter file.</exception>
        public ParameterFileStatus AddToParameterFile(string parameterFile, IDevice referenceDevice, int slotNumber)
        {
            var classifier = referenceDevice == null ? null : referenceDevice.Classifier;
            return AddToParameterFile(parameterFile, classifier, referenceDevice, slotNumber);
        }

        /// <summary>
        /// Adds a device parameters to a parameter file.
        /// </summary>
        /// <param name="parameterFile">The parameter file to write to.</param>
        /// <param name="referenceDevice">The reference device.</param>
        /// <param name="slotNumber">The slot number of the option.</param>
        /// <returns>Returns the write operation status.</returns>
        /// <exception>ArgumentNullException:parameterFile</exception>
        /// <exception>InvalidOperationException:Unable to load parameter file.</exception>
        public ParameterFileStatus AddToParameterFile(IParameterFile parameterFile, IDevice referenceDevice, int slotNumber)
        {
            var classifier = referenceDevice == null ? null : referenceDevice.Classifier;
            return AddToParameterFile(parameterFile, classifier, referenceDevice, slotNumber);
        }


        /// <summary>
        /// Adds a device parameters to a parameter file.
        /// </summary>
        /// <param name="parameterFile">The filename of the parameter file to write to.</param>
        /// <param name="classifier">The source device classifier.</param>
        /// <param name="referenceParameterSet">The source device instance.</param>
        /// <param name="slotNumber">The parameter slot number.</param>
        /// <returns>Returns the write operation status.</returns>
        /// <exception>ArgumentNullException:parameterFile</exception>
        /// <exception>InvalidOperationException:Unable to get parameter file device slot</exception>
        public ParameterFileStatus AddToParameterFile(string parameterFile, IClassifier classifier, IParameters referenceParameterSet, int slotNumber)
        {
            var pf = new ParameterFile();

            // Load the existing parameter file.
            if (File.Exists(parameterFile))
            {
                // An existing file is loaded and updated, and a failed load returns its status
                // without saving. A missing file starts empty.
                var loadStatus = pf.Load(parameterFile);
                if (loadStatus != ParameterFileStatus.Ok)
                {
                    return loadStatus;
                }
            }
            else
            {
                pf.Create();
            }

            // The overload called here returns Ok or throws, so its result is not checked.
            AddToParameterFile(pf, classifier, referenceParameterSet, slotNumber);

            return pf.SaveAs(parameterFile);
        }

        /// <summary>
        /// Adds the parameter to the parameter file.
        /// </summary>
        /// <param name="parameterFile">The parameter file.</param>
        /// <param name="classifier">The classifier.</param>
        /// <param name="referenceParameterSet">The reference parameter set.</param>
        /// <param name="slotNumber">The slot number.</param>
        /// <returns>Returns the operation status.</returns>
        /// <exception>ArgumentNullException:parameterFile</exception>
        /// <exception>InvalidOperationException:Unable to get parameter file device slot</exception>
        public ParameterFileStatus AddToParameterFile(IParameterFile parameterFile, IClassifier classifier, IParameters referenceParameterSet, int slotNumber)
        {
            if (parameterFile == null) { throw new ArgumentNullException("parameterFile"); }

            // Slot 0 is never created here and must already exist in the file. Other slots are
            // added as options using the given classifier.
            var device = parameterFile.Slot(slotNumber);
            if (device == null)
            {
                if (slotNumber > 0)
                {
                    device = parameterFile.AddOption(slotNumber, classifier);
                }

                if (device == null)
                {
                    throw new InvalidOperationException("Unable to get parameter file device slot");
                }
            }
            else
            {
                // Clearing the parameter set as we want to overwrite the existing one.
                device.Clear();
            }

            // Prepare the resources of this file for writing.
            device.Classifier = classifier;
            // The casts below rely on AddParameter having admitted only the record kind that
            // matches _type.
            if (_type == RawParameterFileType.Normal)
            {
                foreach (RawParameterRecord record in _parameters)
                {
                    device.AddParameter(record.AsParameter);
                }
            }
            else
            {
                // Add macro or diff from default parameter contents.
                if (referenceParameterSet != null)
                {
                    foreach (MacroParameterRecord record in _parameters)
                    {
                        var rp = referenceParameterSet[record.Menu, record.Parameter];
                        // Records with no match in the reference set are dropped because their raw
                        // value cannot be converted.
                        if (rp != null)
                        {
                            device.AddParameter(new Parameter(record.Menu, record.Parameter, record.ValueAsPValue(rp.Precision, rp.Signed)));
                        }
                    }
                }
                else
                {
                    // If reference parameter set is not available, then value conversion
                    // will not be possible. Provide analogue parameters.
                    foreach (MacroParameterRecord record in _parameters)
                    {
                        device.AddParameter(record.AsParameter);
                    }
                }
            }

            return ParameterFileStatus.Ok;
        }

        /// <summary>
        /// Gets the contents of this file as a string.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this file.
        /// </returns>
        public override string ToString()
        {
            var s = new StringBuilder();
            s.AppendLine("Parameter File").AppendLine("==============")
                .AppendFormat("Type={0}\r\n", _type);
            // The header is only printed for macro and difference-from-default files.
            if (_type != RawParameterFileType.Normal)
            {
                s.AppendLine()
                        .AppendLine("Header:")
                        .AppendLine();
                s.Append(_header.ToString());
                s.AppendLine();
            }

            foreach (var par in _parameters)
            {
                s.AppendLine(par.ToString());
            }
            
            return s.ToString();
        }

        /// <summary>
        /// Adds the parameter to the file.
        /// </summary>
        /// <param name="par">The par.</param>
        /// <returns></returns>
        internal bool AddParameter(ParameterRecord par)
        {
            bool result = false;
            // A record of the wrong kind for the file type is dropped and false is returned. A
            // file of Unknown type accepts nothing. The casts in ConvertToParameterFile and
            // AddToParameterFile rely on this rule.
            if (_type == RawParameterFileType.Normal && par is RawParameterRecord)
            {
                _parameters.Add(par);
                result = true;
            }
            else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
            {
                // Diff from default files have the same contents.
                if (par is MacroParameterRecord)
                {
                    _parameters.Add(par);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether a parameter meets the criteria 
        /// for inclusion in a raw parameter file.
        /// </summary>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        /// True if the parameter can be included
        /// </returns>
        private static bool IsParameterEligibleForWriting(IParameter p, ParameterFilter filter)
        {
            // Invisible or read-only parameters are never written, whatever the filter.
            if (p == null || !p.Visible || !p.Writeable)
            {
                return false;
            }

            // Menu 0 is left out unless IncludeMenuZero is set. Every later check can only narrow
            // the result.
            var result = p.MenuNumber > 0 || filter.HasFlag(ParameterFilter.IncludeMenuZero);
            if (result && filter.HasFlag(ParameterFilter.Cloneable))
            {
                result = p.Cloneable;
            }

            // Non-default flag means "not the default value and not no default and not status error"
            if (result && filter.HasFlag(ParameterFilter.NonDefault))
            {
                // A parameter with no default, or whose default status is not OK, is kept because
                // it cannot be shown to be at its default.
                result = p.NoDefault == false && p.Default.StatusOk ? p.Value != p.Default : true;
            }

            if (result && filter.HasFlag(ParameterFilter.IncludeNoDownload) == false)
            {
                // NoDownload parameters are dropped unless IncludeNoDownload is set.
                result = p.NoDownload == false;
            }

            return result;
        }

        /// <summary>
        /// Reads the option data from the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="size">The size.</param>
        private void ReadOptionData(EndianBinaryReader reader, int slot, int size)
        {
            while (slot > 0)
            {
                // Each block is a complete raw file with its own header, parsed on its own through
                // the buffer constructor.
                var blob = new byte[size];
                reader.Read(blob, 0, size);
                var file = new RawParameterFile(blob);
                // A repeated slot number makes SortedList.Add throw.
                Slots.Add(slot, file);

                // Check for end of file
                if (reader.BaseStream.Position == reader.BaseStream.Length)
                {
                    // Write puts no padding after the last block, so reaching the end of the
                    // stream right after a block is the normal way out. A slot byte of 0 after
                    // padding also ends the loop.
                    return;
                }

                // 3 preamble byte + 4 for slot and size
                // Skip padding
                var padding = 13 - (size % 16);
                // This uses the same rule as Write: block size, padding and the 3-byte slot and
                // length header add up to a multiple of 16. A 13-byte block needs no padding and a
                // 16-byte block needs 13.
                if (padding < 0)
                {
                    padding += 16; // need to move to next 16-byte boundary
                }

                reader.BaseStream.Seek(padding, SeekOrigin.Current);
                slot = reader.ReadByte();
                size = reader.ReadUInt16();
            }
        }

        /// <summary>
        /// Compares the 2 models.
        /// </summary>
        /// <param name="m1">The m1.</param>
        /// <param name="m2">The m2.</param>
        private bool CompareModels(IModel m1, IModel m2)
        {
            // A missing model on either side counts as a mismatch.
            if (m1 == null || m2 == null)
            {
                return false;
            }

            if (m1.Voltage != m2.Voltage)
            {
                return false;
            }

            decimal kc1;
            decimal kc2;
            // Kc is compared as a number in invariant culture, so "1.50" and "1.5" match. A value
            // that fails to parse on either side makes the models differ.
            if (decimal.TryParse(m1.FullScaleCurrentKc, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out kc1)
                && decimal.TryParse(m2.FullScaleCurrentKc, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out kc2))
            {
                return kc1 == kc2;
            }

            return false;
        }
    }
}
