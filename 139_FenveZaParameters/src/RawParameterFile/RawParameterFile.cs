using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.IO;
using FenveZa.Slots;

using Classifier = FenveZa.Devices.Implementation.Classifier;
using Family = FenveZa.Devices.Implementation.Family;
using Product = FenveZa.Devices.Implementation.Product;
using Region = FenveZa.Devices.Implementation.Region;
using Mode = FenveZa.Devices.Implementation.Mode;

namespace FenveZa.Parameters.RawParameterFile
{
  /// <summary>
  /// Includes methods related to reading and writing the 'low level' or 'raw' parameter file format.
  /// 
  /// Also provides the ability to convert this format to the XML based parameter file format and vice
  /// versa.
  /// </summary>
  public class RawParameterFile
  {
    private readonly List<ParameterRecord> _parameters = new List<ParameterRecord>();
    private RawParameterFileType _type = RawParameterFileType.Unknown;
    private ParameterFileHeader _header;

    public System.Collections.Generic.IEnumerable<ParameterRecord> RawParameters { get { return _parameters; } }

    // This property is used instead of just giving access to the list of raw parameters as the list
    // is private.
    public int NumberOfParameters { get { return _parameters.Count; } }

    public RawParameterFileType FileType { get { return _type; } }

    /// <summary>
    /// If set true then the file is modified so that it will run upon powerup.
    /// </summary>
    public bool Bootable
    {
      get
      {
        // An invalid header always reads as not bootable.
        return _header.IsValid && _header.Bootable;
      }
      set
      {
        // Setting this on an invalid header does nothing.
        if (_header.IsValid)
        {
          _header.Bootable = value;
        }
      }
    }

    /// <summary>
    /// Provides access to the 'binary' header in the raw parameter file.
    /// </summary>
    /// <remarks>
    /// Located at the start of the file.
    /// </remarks>
    public ParameterFileHeader FileHeader { get { return _header; } }

    public SortedList<int, RawParameterFile> Slots { get; private set; }

    public static RawParameterFile DifferenceFromDefaultFile()
    {
      return new RawParameterFile(RawParameterFileType.DifferenceFromDefault);
    }

    public static RawParameterFile MacroFile()
    {
      return new RawParameterFile(RawParameterFileType.Macro);
    }

    /// <summary>
    /// Factory Method to create a standard parameter file.
    /// </summary>
    public static RawParameterFile Standard()
    {
      return new RawParameterFile(RawParameterFileType.Normal);
    }

    public static RawParameterFile Load(string file)
    {
      return new RawParameterFile(file);
    }

    public RawParameterFile()
    {
      Slots = new SortedList<int, RawParameterFile>();
      _type = RawParameterFileType.Unknown;
    }

    public RawParameterFile(RawParameterFileType fileType) : this()
    {
      _type = fileType;
    }

    public RawParameterFile(string filename) : this()
    {
      Read(filename);
    }

    public RawParameterFile(byte[] buffer) : this()
    {
      using (MemoryStream ms = new MemoryStream(buffer))
      {
        using (EndianBinaryReader br = new EndianBinaryReader(ms))
        {
          Read(br);
        }
      }
    }

    /// <summary>
    /// Create a RawParameterFile from an IParameterFile.
    /// </summary>
    /// <param name="file">A parameter file to use as the source of the parameters and header data.</param>
    /// <returns>RawParameterFile of type DifferenceFromDefault or Normal</returns>
    public static RawParameterFile CreateFromParameterFile(IParameterFile file)
    {
      // Any type other than DifferenceFromDefault, including Macro, becomes a Normal raw file.
      RawParameterFileType rawType = (file.FileType == ParameterFileType.DifferenceFromDefault) ? RawParameterFileType.DifferenceFromDefault : RawParameterFileType.Normal;
      return CreateFromParameterFile(file, rawType, 0, ParameterFilter.Cloneable);
    }

    /// <summary>
    /// Create RawParameterFile from an IParameterFile,
    /// optionally including slot1-4 parameter sets as sub-files.
    /// </summary>
    /// <param name="file">A parameter file to use as the source of the parameters and header data.</param>
    /// <param name="fileType">The target type of the raw file</param>
    public static RawParameterFile CreateFromParameterFileWithOptions(IParameterFile file, RawParameterFileType fileType, ParameterFilter filter = ParameterFilter.Cloneable)
    {
      // Only DifferenceFromDefault and Macro files can carry option slots, so any other type
      // returns null rather than a file.
      if (fileType != RawParameterFileType.DifferenceFromDefault && fileType != RawParameterFileType.Macro)
      {
        return null;
      }

      RawParameterFile rawParameterFile = RawParameterFile.CreateFromParameterFile(file, fileType, 0, filter);

      foreach (IFileSlotData optionSet in file.Slots)
      {
        RawParameterFile rawSlotFile = RawParameterFile.CreateFromParameterFile(file, RawParameterFileType.Normal, optionSet.SlotNumber, filter);
        // A duplicate slot number makes SortedList.Add throw.
        rawParameterFile.Slots.Add(optionSet.SlotNumber, rawSlotFile);
      }

      return rawParameterFile;
    }

    public static RawParameterFile CreateFromParameterFileWithOptions(IParameterFile file, RawParameterFileType fileType, IDevice referenceDevice, ParameterFilter filter = ParameterFilter.Cloneable)
    {
      if (fileType != RawParameterFileType.DifferenceFromDefault && fileType != RawParameterFileType.Macro)
      {
        return null;
      }

      RawParameterFile rawParameterFile = RawParameterFile.CreateFromParameters(file.Slot(0), fileType, referenceDevice, filter);

      foreach (IFileSlotData optionSet in file.Slots)
      {
        // referenceDevice must not be null here. A slot is built from the device data only when
        // the fitted option matches the file's classifier, ignoring version. Otherwise it is built
        // from the file's own slot data.
        IDevice optionDevice = referenceDevice.Slot(optionSet.SlotNumber).Device;

        RawParameterFile rawSlotFile;

        if ((optionDevice != null) && Classifier.EqualsIgnoreVersion(optionDevice.Classifier, optionSet.Classifier))
        {
          rawSlotFile = RawParameterFile.CreateFromParameters(optionSet, RawParameterFileType.Normal, optionDevice, filter);
        }
        else
        {
          rawSlotFile = RawParameterFile.CreateFromParameterFile(file, RawParameterFileType.Normal, optionSet.SlotNumber, filter);
        }
        rawParameterFile.Slots.Add(optionSet.SlotNumber, rawSlotFile);
      }

      return rawParameterFile;
    }

    public static RawParameterFile CreateFromParameterFile(IParameterFile file, RawParameterFileType fileType, int slotNumber = 0, ParameterFilter filter = ParameterFilter.Cloneable)
    {
      if (file == null)
      {
        throw new ArgumentNullException("file");
      }

      if ((slotNumber < 0) || (slotNumber > 255))
      {
        throw new ArgumentOutOfRangeException("slotNumber");
      }

      RawParameterFile rawParameterFile = new RawParameterFile(fileType);

      rawParameterFile._header = ParameterFileHeader.FromParameterFile(file, slotNumber, fileType);

      // Add the parameter records
      IFileSlotData slot = file.Slot(slotNumber);

      // A missing slot yields a file with a header but no parameter records.
      if (slot != null)
      {
        foreach (IParameter p in slot.Parameters)
        {
          if (IsParameterEligibleForWriting(p, filter))
          {
            if (fileType == RawParameterFileType.Normal)
            {
              rawParameterFile.AddParameter(new RawParameterRecord(p));
            }
            else
            {
              rawParameterFile.AddParameter(new MacroParameterRecord(p));
            }
          }
        }
      }
      return rawParameterFile;
    }

    /// <summary>
    /// Generate a comprehensive parameter file.
    /// </summary>
    public static RawParameterFile CreateFromParameters(IDevice device, IEnumerable<IParameter> parameters, RawParameterFileType fileType, ParameterFilter filter = ParameterFilter.Cloneable)
    {
      if (parameters == null)
      {
        throw new ArgumentNullException("parameters");
      }

      RawParameterFile pf = new RawParameterFile(fileType);

      pf._header = ParameterFileHeader.FromDevice(device, fileType);

      foreach (IParameter p in parameters)
      {
        if (IsParameterEligibleForWriting(p, filter))
        {
          if (fileType == RawParameterFileType.Normal)
          {
            pf.AddParameter(new RawParameterRecord(p));
          }
          else
          {
            pf.AddParameter(new MacroParameterRecord(p));
          }
        }
      }
      return pf;
    }

    public static RawParameterFile CreateFromParameters(IDevice device, IEnumerable<IParameter> parameters, RawParameterFileType fileType, string fileName)
    {
      RawParameterFile r = CreateFromParameters(device, parameters, fileType);
      r.Write(fileName);
      return r;
    }

    /// <summary>
    /// Generate a comprehensive parameter file from a data device and reference device (optional).
    /// </summary>
    /// <param name="dataDevice">Device containing the parameter data</param>
    /// <param name="referenceDevice">Device used as reference for parameter meta-data ie. defaults etc..</param>
    public static RawParameterFile CreateFromParameters(IFileSlotData dataDevice, RawParameterFileType fileType, IDevice referenceDevice, ParameterFilter filter = ParameterFilter.Cloneable)
    {
      if (dataDevice == null)
      {
        throw new ArgumentNullException("dataDevice");
      }

      RawParameterFile pf = new RawParameterFile(fileType);

      pf._header = ParameterFileHeader.FromDevice(dataDevice, fileType, referenceDevice);

      if (fileType == RawParameterFileType.Macro)
      {
        foreach (IParameter p in dataDevice.Parameters)
        {
          // When there is no reference device, or it lacks this parameter, the data parameter
          // serves as its own reference for filtering.
          IParameter refParam = referenceDevice != null ? referenceDevice.Parameter(p.MenuNumber, p.Number) : p;

          if (refParam == null)
          {
            refParam = p;
          }

          if (IsParameterEligibleForWriting(refParam, filter, p.Value))
          {
            pf.AddParameter(new MacroParameterRecord(p));
          }
        }
      }
      else if (fileType == RawParameterFileType.DifferenceFromDefault)
      {
        foreach (IParameter p in dataDevice.Parameters)
        {
          IParameter refParam = referenceDevice != null ? referenceDevice.Parameter(p.MenuNumber, p.Number) : p;

          if (refParam == null)
          {
            refParam = p;
          }

          if (IsParameterEligibleForWriting(refParam, filter, p.Value))
          {
            pf.AddParameter(new MacroParameterRecord(p));
          }
        }
      }
      else
      {
        foreach (IParameter p in dataDevice.Parameters)
        {
          // The data parameter may not contain all the information (like defaults)
          // to write the file correctly. Use the reference parameter (if available)
          // to get the correct address and default information.
          IParameter refParam = referenceDevice != null ? referenceDevice.Parameter(p.MenuNumber, p.Number) : p;

          if (refParam == null)
          {
            refParam = p;
          }

          if (IsParameterEligibleForWriting(refParam, filter, p.Value))
          {
            // Address and default data come from the reference parameter, while the value comes
            // from the data parameter. Macro and difference records above are built from the data
            // parameter alone.
            pf.AddParameter(new RawParameterRecord(refParam, p.Value));
          }
        }
      }
      return pf;
    }

    public static RawParameterFile FromArray(byte[] data)
    {
      return new RawParameterFile(data);
    }

    public static RawParameterFile FromStream(Stream stream)
    {
      using (var br = new EndianBinaryReader(stream))
      {
        RawParameterFile file = new RawParameterFile();
        file.Read(br);
        return file;
      }
    }

    /// <summary>
    /// Read a RawParameterFile of Unknown file type from a file.
    /// </summary>
    /// <param name="filename">Path to raw parameter file</param>
    public void Read(string filename)
    {
      // The list and the option slots are cleared so that reading again replaces them.
      _parameters.Clear();
      Slots.Clear();

      using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
      {
        using (EndianBinaryReader br = new EndianBinaryReader(fs, ByteOrder.LittleEndian))
        {
          Read(br);
        }
      }
    }

    private void Read(EndianBinaryReader reader)
    {
      _header = ParameterFileHeader.Deserialize(reader);
      _type = _header.FileType;

      // Drive family 1 is the only family whose option lengths are stored with swapped bytes. An
      // invalid header is treated as not swapped.
      bool bigEndian = _header.IsValid && _header.DriveFamily == 1u;

      if (_header.FileType == RawParameterFileType.Normal)
      {
        ParameterRecord prevParam = null;
        while (reader.BaseStream.Position < reader.BaseStream.Length)
        {
          // Normal records are read relative to the previous record, so they must be read in file
          // order. A null result ends the list early, even before the end of the stream.
          prevParam = RawParameterRecord.Deserialize(reader, prevParam);
          if (prevParam == null)
          {
            break;
          }
          _parameters.Add(prevParam);
        }
      }
      else if (_header.FileType == RawParameterFileType.DifferenceFromDefault || _header.FileType == RawParameterFileType.Macro)
      {
        int sizeOfOptions = 0;
        int slotLoader = 0;

        while (reader.BaseStream.Position < reader.BaseStream.Length)
        {
          MacroParameterRecord pr = MacroParameterRecord.Deserialize(reader);

          if ((pr.Menu == 0) && (pr.Parameter == 0))
          {
            // The menu 0, parameter 0 record ends the parameter list, and its value carries the
            // option header. The slot number is in the upper 16 bits and the first payload size in
            // the lower 16. For example, 0x00020150 gives slot 2 and size 336.
            slotLoader = (int)pr.Value >> 16;
            sizeOfOptions = (int)pr.Value & 0xFFFF;
            break;
          }
          _parameters.Add(pr);
        }

        // A zero slot in the terminator means no option data follows, so the rest of the stream is
        // ignored.
        if (slotLoader > 0)
        {
          ReadOptionData(reader, slotLoader, sizeOfOptions, bigEndian);
        }
      }
      else
      {
        // A header of any other type, including Unknown, cannot be read.
        throw new UnrecognisedFileTypeException();
      }
    }

    /// <summary>
    /// Write to a raw parameter file
    /// </summary>
    /// <param name="filename">Output filename</param>
    /// <param name="includeOptions">True to include options in same file</param>
    public void Write(string filename, bool includeOptions = false)
    {
      // FileMode.Create replaces any existing file.
      using (FileStream fs = new FileStream(filename, FileMode.Create))
      {
        WriteToStream(fs, includeOptions);
      }
    }

    public void WriteToStream(Stream stream, bool includeOptions = false)
    {
      using (EndianBinaryWriter bw = new EndianBinaryWriter(stream))
      {
        _header.Serialize(bw);
        bool bigEndian = _header.IsValid && _header.DriveFamily == 1u;

        ParameterRecord prevParam = null;

        // Serialize parameters to the file
        foreach (ParameterRecord p in _parameters)
        {
          // Each record is serialised against the one before it, so the list order is the file
          // order. Reordering _parameters changes the bytes written.
          p.Serialize(bw, prevParam);
          prevParam = p;
        }

        if (includeOptions)
        {
          byte[] data = null;

          // Three zero bytes form the menu 0, parameter 0 terminator. Its zero value means no
          // options follow, unless slot records are appended after it.
          bw.Write(new byte[3]); // Terminate the file with zero parameter address

          if (Slots.Count > 0)
          {
            foreach (var slot in Slots)
            {
              // Ensure that a 16 byte boundary exists between one slot and the
              // next.
              if (data != null)
              {
                // Slot payloads are kept 16-byte aligned relative to one another. The padding plus
                // the 3-byte slot header (slot byte and 16-bit length) that follows makes the next
                // payload start 16 bytes on from a multiple of 16. For example, a 20-byte payload
                // gives 20 % 16 = 4, so 9 padding bytes; 20 + 9 + 3 = 32. ReadOptionData skips
                // exactly this amount, so the two must change together.
                int length = 13 - (data.Length % 16);
                // Remainders of 14 and 15 make the value negative, so 16 is added. For example, 14
                // gives -1, which becomes 15, and 14 + 15 + 3 = 32.
                if (length < 0)
                {
                  length += 16;
                }
                bw.Write(new byte[length]);
              }

              int number = slot.Key;
              // Get the binary option data
              data = slot.Value.GetData();
              // Slot numbers are written as a single byte, which is why CreateFromParameterFile
              // limits them to 0..255.
              bw.Write((byte)number);
              // Convert byte order of length, as its written after slot byte in bw, but
              // we need l/b-endian in file.
              ushort dataLength = bigEndian ? (ushort)(((data.Length & 0xFF) << 8) + ((data.Length >> 8) & 0xFF)) : (ushort)data.Length;
              bw.Write(dataLength);
              bw.Write(data);
            }
          }
          else
          {
            // Without slots, a further three zero bytes are written after the terminator.
            bw.Write(new byte[3]);
          }
        }
      }
    }

    /// <summary>
    /// Serializes the raw parameter file data to a memory stream
    /// </summary>
    /// <param name="includeOptions">True to include option data in the memory stream</param>
    /// <returns>A byte array which represents the serialized file</returns>
    public byte[] ToArray(bool includeOptions)
    {
      using (MemoryStream ms = new MemoryStream())
      {
        WriteToStream(ms, includeOptions);
        return ms.ToArray();
      }
    }

    /// <summary>
    /// This returns a slot payload: header and records only, with no terminator and no nested
    /// slots.
    /// </summary>
    private byte[] GetData()
    {
      using (MemoryStream ms = new MemoryStream())
      {
        using (EndianBinaryWriter bw = new EndianBinaryWriter(ms))
        {
          _header.Serialize(bw);

          ParameterRecord prevParam = null;

          // Serialize parameters to the file
          foreach (ParameterRecord p in _parameters)
          {
            p.Serialize(bw, prevParam);
            prevParam = p;
          }
        }
        return ms.ToArray();
      }
    }

    public IParameterFile ConvertToParameterFile(ParameterSerialisationOptions seropts = ParameterSerialisationOptions.Attributes | ParameterSerialisationOptions.Default)
    {
      ParameterFile.ParameterFile file = new ParameterFile.ParameterFile
                                           {
                                             ParameterSerialisationOptions = seropts
                                           };

      file.Create();

      if (_type == RawParameterFileType.Normal)
      {
        // Assume that we're loading a standard parameter file
        file.FileType = ParameterFileType.Normal;
        file.ParameterSerialisationOptions = seropts;

        // Copy data from this file to the parameter file
        foreach (RawParameterRecord p in _parameters)
        {
          file.AddParameter(p.AsParameter);
        }
      }
      else if ((_type == RawParameterFileType.Macro) || (_type == RawParameterFileType.DifferenceFromDefault))
      {
        // Assume that we're loading a Macro file
        file.FileType = (_type == RawParameterFileType.Macro) ? ParameterFileType.Macro : ParameterFileType.DifferenceFromDefault;
        file.ParameterValuesAreRaw = true;

        file.Classifier = new Classifier(-1, -1, -1)
                            {
                              Family = new Family(string.Empty, (int)_header.DriveFamily),
                              Product = new Product(string.Empty, (int)_header.DriveDerivative),
                              DeviceType = DeviceType.Drive
                            };
        file.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
        file.Mode = new Mode(string.Empty, _header.DriveMode);
        file.Model = _header.GetModel();

        foreach (MacroParameterRecord pr in _parameters)
        {
          file.AddParameter(pr.AsParameter);
        }

        AddHeaderOptions(file);
      }
      else
      {
        return null;
      }

      foreach (var kvp in Slots)
      {
        IFileSlotData slot = file.Slot(kvp.Key);
        RawParameterFile slotFile = kvp.Value;

        file.ParameterSerialisationOptions = seropts;

        // Only Normal slot files are copied, and only into slots the conversion already created
        // from the header's slot ids.
        if ((slot != null) && (slotFile.FileType == RawParameterFileType.Normal))
        {
          slot.ParameterValuesAreRaw = false;

          foreach (RawParameterRecord pr in slotFile._parameters)
          {
            slot.AddParameter(pr.AsParameter);
          }
        }
      }
      return file;
    }

    public ParameterFileStatus ConvertToParameterFile(string filename, ParameterSerialisationOptions seropts = ParameterSerialisationOptions.Attributes | ParameterSerialisationOptions.Default)
    {
      ParameterFile.ParameterFile file = new ParameterFile.ParameterFile();

      file.Create(filename);

      if (_type == RawParameterFileType.Normal)
      {
        // Assume that we're loading a standard parameter file
        file.FileType = ParameterFileType.Normal;
        file.ParameterSerialisationOptions = seropts;

        // Copy data from this file to the parameter file
        foreach (RawParameterRecord p in _parameters)
        {
          file.AddParameter(p.AsParameter);
        }
      }
      else if ((_type == RawParameterFileType.Macro) || (_type == RawParameterFileType.DifferenceFromDefault))
      {
        // Assume that we're loading a Macro file
        file.FileType = (_type == RawParameterFileType.Macro) ? ParameterFileType.Macro : ParameterFileType.DifferenceFromDefault;
        file.ParameterValuesAreRaw = true;

        file.Classifier = new Classifier(-1, -1, -1)
        {
          Family = new Family(string.Empty, (int)_header.DriveFamily),
          Product = new Product(string.Empty, (int)_header.DriveDerivative),
          DeviceType = DeviceType.Drive
        };
        file.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
        file.Mode = new Mode(string.Empty, _header.DriveMode);
        file.Model = _header.GetModel();

        foreach (MacroParameterRecord pr in _parameters)
        {
          file.AddParameter(pr.AsParameter);
        }

        AddHeaderOptions(file);
      }
      else
      {
        return ParameterFileStatus.Error_InvalidRawFileType;
      }

      AddSlotParameters(file, seropts);

      ParameterFileStatus retVal = file.SaveAs(filename);
      return retVal;
    }

    public ParameterFileStatus ConvertToParameterFile(string filename, IParameters referenceParameterSet, ParameterSerialisationOptions seropts = ParameterSerialisationOptions.Attributes | ParameterSerialisationOptions.Default)
    {
      ParameterFile.ParameterFile file = new ParameterFile.ParameterFile
                                         {
                                           ParameterSerialisationOptions = seropts
                                         };

      file.Create(filename);
      var device = referenceParameterSet as IDeviceConfiguration;

      if (_type == RawParameterFileType.Normal)
      {
        // Assume that we're loading a standard parameter file
        file.FileType = ParameterFileType.Normal;
        if (device != null)
        {
          // When loading standard parameter values, assume that we want to use
          // a Device from which the variables are being loaded so that any unique properties are loaded
          file.Classifier = device.Classifier;
          file.Model = device.Model;
          file.Mode = device.Mode;
          file.Region = device.Region;
        }

        // Determine whether to use the reference parameter set to set the attributes
        bool assignAttributes = (seropts != ParameterSerialisationOptions.NoAttributes);

        // Copy data from this file to the parameter file
        foreach (RawParameterRecord v in _parameters)
        {
          // With NoAttributes the reference set is not consulted, and every record is written from
          // its raw data alone.
          IParameter p = assignAttributes ? referenceParameterSet[v.Menu, v.Parameter] : null;
          if (p != null)
          {
            file.AddParameter(new ParameterFile.Parameter(p, true, false) { Value = v.ValueAsPValue });
          }
          else
          {
            file.AddParameter(v.AsParameter);
          }
        }
      }
      else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
      {
        file.FileType = (_type == RawParameterFileType.Macro) ? ParameterFileType.Macro : ParameterFileType.DifferenceFromDefault;

        var classifier = new Classifier(-1, -1, -1)
                         {
                           Family = new Family(string.Empty, (int)_header.DriveFamily),
                           Product = new Product(string.Empty, (int)_header.DriveDerivative),
                           DeviceType = DeviceType.Drive
                         };

        // Use reference parameter set classifier if one is provided
        file.Classifier = (device != null && classifier.EqualsIgnoreVersion(device.Classifier)) ? device.Classifier : classifier;

        var model = _header.GetModel();
        // The device model is used only when its voltage and current match the model from the
        // header.
        file.Model = ((device != null) && CompareModels(model, device.Model)) ? device.Model : model;
        file.Region = new Region(string.Empty, _header.DefaultsPreviouslyLoaded);
        file.Mode = new Mode(string.Empty, _header.DriveMode);

        foreach (MacroParameterRecord pr in _parameters)
        {
          // Macro records with no matching reference parameter are left out. Those present take
          // precision and sign from the reference so their values scale correctly.
          IParameter p = referenceParameterSet[pr.Menu, pr.Parameter];

          if (p != null)
          {
            file.AddParameter(new ParameterFile.Parameter(p, false, false)
                              {
                                Value = pr.ValueAsPValue(p.Precision, p.Signed)
                              });
          }
        }

        AddHeaderOptions(file);
      }

      AddSlotParameters(file, seropts);

      ParameterFileStatus retVal = file.SaveAs(filename);
      return retVal;
    }

    /// <summary>Adds the options the header names for slots 1 to 4.</summary>
    private void AddHeaderOptions(ParameterFile.ParameterFile file)
    {
      if (_header.Slot1Id > 0)
      {
        int slot1Id = (int)_header.Slot1Id;
        // The first classifier field is the slot id rounded down to a multiple of 100. For
        // example, id 4105 gives 4100 with 4105 as the second field. A zero id means the slot is
        // empty and adds no option.
        file.AddOption(1, new Classifier(slot1Id - (slot1Id % 100), slot1Id, -1) { DeviceType = DeviceType.Option });
      }

      if (_header.Slot2Id > 0)
      {
        int slot2Id = (int)_header.Slot2Id;
        file.AddOption(2, new Classifier(slot2Id - (slot2Id % 100), slot2Id, -1) { DeviceType = DeviceType.Option });
      }

      if (_header.Slot3Id > 0)
      {
        int slot3Id = (int)_header.Slot3Id;
        file.AddOption(3, new Classifier(slot3Id - (slot3Id % 100), slot3Id, -1) { DeviceType = DeviceType.Option });
      }

      if (_header.Slot4Id > 0)
      {
        int slot4Id = (int)_header.Slot4Id;
        file.AddOption(4, new Classifier(slot4Id - (slot4Id % 100), slot4Id, -1) { DeviceType = DeviceType.Option });
      }
    }

    /// <summary>Adds each normal option slot file's parameters to its slot of the converted file.</summary>
    private void AddSlotParameters(ParameterFile.ParameterFile file, ParameterSerialisationOptions seropts)
    {
      foreach (var kvp in Slots)
      {
        IFileSlotData slot = file.Slot(kvp.Key);
        RawParameterFile slotFile = kvp.Value;
        if ((slot != null) && (slotFile.FileType == RawParameterFileType.Normal))
        {
          slot.ParameterValuesAreRaw = false;
          slot.ParameterSerialisationOptions = seropts;

          foreach (RawParameterRecord pr in slotFile._parameters)
          {
            slot.AddParameter(pr.AsParameter);
          }
        }
      }
    }

    public ParameterFileStatus AddToParameterFile(string parameterFile, IDevice referenceDevice, int slotNumber)
    {
      IClassifier classifier = referenceDevice != null ? referenceDevice.Classifier : null;
      return AddToParameterFile(parameterFile, classifier, (IParameters)referenceDevice, slotNumber);
    }

    public ParameterFileStatus AddToParameterFile(IParameterFile parameterFile, IDevice referenceDevice, int slotNumber)
    {
      IClassifier classifier = referenceDevice != null ? referenceDevice.Classifier : null;
      return AddToParameterFile(parameterFile, classifier, (IParameters)referenceDevice, slotNumber);
    }

    public ParameterFileStatus AddToParameterFile(string parameterFile, IClassifier classifier, IParameters referenceParameterSet, int slotNumber)
    {
      ParameterFile.ParameterFile file = new ParameterFile.ParameterFile();

      // If the file exists, load it, otherwise create a new file
      if (File.Exists(parameterFile))
      {
        ParameterFileStatus loadStatus = file.Load(parameterFile);
        if (loadStatus != ParameterFileStatus.Ok)
        {
          return loadStatus;
        }
      }
      else
      {
        file.Create();
      }

      AddToParameterFile(file, classifier, referenceParameterSet, slotNumber);

      return file.SaveAs(parameterFile);
    }

    public ParameterFileStatus AddToParameterFile(IParameterFile parameterFile, IClassifier classifier, IParameters referenceParameterSet, int slotNumber)
    {
      if (parameterFile == null)
      {
        throw new ArgumentNullException("parameterFile");
      }

      IFileSlotData dataSlot = parameterFile.Slot(slotNumber);
      if (dataSlot == null)
      {
        // Slot 0 always exists in a file, so only option slots are created here. An existing slot
        // is cleared, so its old parameters are replaced and not merged.
        if (slotNumber > 0)
        {
          dataSlot = parameterFile.AddOption(slotNumber, classifier);
        }

        if (dataSlot == null)
        {
          throw new InvalidOperationException("Unable to get parameter file device slot");
        }
      }
      else
      {
        dataSlot.Clear();
      }

      dataSlot.Classifier = classifier;

      if (_type == RawParameterFileType.Normal)
      {
        foreach (RawParameterRecord pr in _parameters)
        {
          dataSlot.AddParameter(pr.AsParameter);
        }
      }
      else
      {
        // macro version - requires reference so that shorts can be scaled
        if (referenceParameterSet != null)
        {
          foreach (MacroParameterRecord pr in _parameters)
          {
            // Get the actual parameter _value from the reference set so that precision is correct.
            IParameter refParam = referenceParameterSet[pr.Menu, pr.Parameter];
            if (refParam != null)
            {
              dataSlot.AddParameter(new ParameterFile.Parameter(pr.Menu, pr.Parameter, pr.ValueAsPValue(refParam.Precision, refParam.Signed)));
            }
          }
        }
        else
        {
          // The display is somewhat compromised but the value should be accurate
          foreach (MacroParameterRecord pr in _parameters)
          {
            dataSlot.AddParameter(pr.AsParameter);
          }
        }
      }
      return ParameterFileStatus.Ok;
    }

    public override string ToString()
    {
      StringBuilder s = new StringBuilder();
      s.AppendLine("Parameter File")
        .AppendLine("==============")
        .AppendFormat("Type={0}\r\n", _type);
      if (_type != RawParameterFileType.Normal)
      {
        s.AppendLine()
          .AppendLine("Header:")
          .AppendLine();
        s.Append(_header);
        s.AppendLine();
      }

      foreach (ParameterRecord par in _parameters)
      {
        s.AppendLine(par.ToString());
      }
      return s.ToString();
    }

    /// <summary>
    /// The record type must match the file type: RawParameterRecord for Normal,
    /// MacroParameterRecord for Macro and DifferenceFromDefault. A mismatch, or an Unknown file
    /// type, is not added and returns false. The conversion loops cast every record to the matching
    /// type, and they rely on this rule.
    /// </summary>
    internal bool AddParameter(ParameterRecord par)
    {
      bool added = false;

      if (_type == RawParameterFileType.Normal && par is RawParameterRecord)
      {
        _parameters.Add(par);
        added = true;
      }
      else if (_type == RawParameterFileType.Macro || _type == RawParameterFileType.DifferenceFromDefault)
      {
        if (par is MacroParameterRecord)
        {
          _parameters.Add(par);
          added = true;
        }
      }
      return added;
    }

    private static bool IsParameterEligibleForWriting(IParameter p, ParameterFilter filter)
    {
      if (p == null)
      {
        return false;
      }
      return IsParameterEligibleForWriting(p, filter, p.Value);
    }

    /// <summary>
    /// The value argument is tested against the default, so a data value can be checked using a
    /// reference parameter's metadata.
    /// </summary>
    private static bool IsParameterEligibleForWriting(IParameter p, ParameterFilter filter, PValue value)
    {
      if (p == null)
      {
        return false;
      }

      // Include all parameters - somethimes to clone a drive during development!
      if (filter == ParameterFilter.None)
      {
        return true;
      }

      if (!p.Writeable)
      {
        // A read-only parameter passes only when IncludeNonZeroReadOnly is set and the parameter's
        // own value is non-zero.
        if ((filter & ParameterFilter.IncludeNonZeroReadOnly) == 0 || p.Value == (PValue)0m)
        {
          return false;
        }
      }

      if (!p.Visible)
      {
       if ((filter & ParameterFilter.IncludeNonVisible) == 0)
       {
         return false;
       }
      }

      // Determine whether or not the parameter meets the filter criteria
      bool eligible = (p.MenuNumber > 0) || ((filter & ParameterFilter.IncludeMenuZero) != 0);

      if (eligible && (filter & ParameterFilter.Cloneable) != 0)
      {
        eligible = p.Cloneable;
      }

      if (eligible && (filter & ParameterFilter.NonDefault) != 0)
      {
        // A parameter with no default, or with a default whose status is not OK, is always treated
        // as non-default and kept.
        eligible = p.NoDefault || !p.Default.StatusOk || value != p.Default;
      }

      if (eligible && ((filter & ParameterFilter.IncludeNoDownload) == 0))
      {
        // NoDownload parameters are dropped unless IncludeNoDownload is set.
        eligible = !p.NoDownload;
      }

      return eligible;
    }

    private void ReadOptionData(EndianBinaryReader reader, int slot, int size, bool sizeIsLittleEndian)
    {
      while (slot > 0)
      {
        if (sizeIsLittleEndian)
        {
          // Convert to b-endian
          size = ((size & 0xFF) << 8) + ((size & 0xFF00) >> 8);
        }

        byte[] barr = new byte[size];
        reader.Read(barr, 0, size);
        // Each slot payload is a complete file of its own (header plus records), parsed
        // recursively.
        RawParameterFile pf = new RawParameterFile(barr);
        // SortedList.Add throws if the same slot number appears twice in the stream.
        Slots.Add(slot, pf);

        // A file may end right after the last payload, with no padding or zero slot byte. Stopping
        // here avoids reading past the end.
        if (reader.BaseStream.Position == reader.BaseStream.Length)
        {
          break;
        }

        // Then we have padding of length determined by the size of the data we've read
        // plus we're padding so that there are always 16 bytes free between this slot
        // and the next.
        int len = 13 - (size % 16);
        if (len < 0)
        {
          len += 16;
        }

        reader.BaseStream.Seek(len, SeekOrigin.Current);

        // Read slot: if it's zero, we've reached end of options data, otherwise we've
        // got another slot to read.
        slot = reader.ReadByte();
        size = reader.ReadUInt16();
      }
    }

    /// <summary>
    /// Models match only when their voltages are equal and both full-scale currents parse as
    /// invariant-culture numbers of equal value. So "1.50" equals "1.5", and an unparsable value
    /// never matches.
    /// </summary>
    private bool CompareModels(IModel m1, IModel m2)
    {
      if ((m1 == null) || (m2 == null))
      {
        return false;
      }

      if (m1.Voltage != m2.Voltage)
      {
        return false;
      }

      decimal c1, c2;
      if (!decimal.TryParse(m1.FullScaleCurrentKc, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out c1))
      {
        return false;
      }
      if (!decimal.TryParse(m2.FullScaleCurrentKc, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out c2))
      {
        return false;
      }

      return (c1 == c2);
    }
  }
}
