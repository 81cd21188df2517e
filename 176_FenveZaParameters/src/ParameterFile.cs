using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Menus;
using FenveZa.Parameters.Helpers;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FenveZa.Parameters
{
    /// <summary>
    ///  A configuration for drive products.
    /// </summary>
    [Export(typeof(IParameterFile))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class ParameterFile : DeviceXmlSerializer, IParameterFile
    {
        #region ~~~~ Fields ~~~~
        private XDocument _xDoc;
        private XElement _xRoot;
        private ParameterFileType _fileType;
        private const string RootElementName = "ParameterFile";
        private const ParameterFileVersion DefaultFileVersion = ParameterFileVersion.V4;


        /// <summary>
        ///  Gets or sets the maximum parameter file version that can be loaded.
        /// </summary>
        public static ParameterFileVersion MaxParameterFileVersion
        {
            // The range is kept ordered: lowering the maximum below the minimum drags the minimum
            // down with it, so a version check never faces an empty range.
            get
            {
                return _maxParameterFileVersion;
            }
            set
            {
                _maxParameterFileVersion = value;
                if (_maxParameterFileVersion < _minParameterFileVersion)
                {
                    _minParameterFileVersion = _maxParameterFileVersion;
                }
            }
        }
        /// <summary>
        /// The bounds start at the versions the serializer writes (V3 for SM-Ethernet, V4 by default and for serial,
        /// V5 for CTNet, V6 for ADS addresses), so the program loads back every file it saves.
        /// </summary>
        private static ParameterFileVersion _maxParameterFileVersion = ParameterFileVersion.V6;

        /// <summary>
        ///  Gets or sets the minimum parameter file version that can be loaded.
        /// </summary>
        public static ParameterFileVersion MinParameterFileVersion
        {
            get
            {
                return _minParameterFileVersion;
            }
            set
            {
                // Raising the minimum above the maximum lifts the maximum to match; setting one
                // bound can therefore move the other.
                _minParameterFileVersion = value;
                if (_minParameterFileVersion > _maxParameterFileVersion)
                {
                    _maxParameterFileVersion = _minParameterFileVersion;
                }
            }
        }
        private static ParameterFileVersion _minParameterFileVersion = ParameterFileVersion.V3;
        #endregion Fields

        #region ~~~~ Events ~~~~
        /// <summary>
        /// Occurs when the optioned device is changed.
        /// </summary>
        public event EventHandler<OptionChangedEventArgs> OptionChanged;
        #endregion Events

        #region ~~~~ Constructors ~~~~
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFile" /> class.
        /// </summary>
        public ParameterFile()
            : base(null, DeviceType.Drive, 0)
        {
            // FileType is set before InitialiseXml, because its setter only writes the root
            // attribute once the document exists, and InitialiseXml copies FileType into the new
            // root.
            FileType = ParameterFileType.None;
            SaveParametersInNumericalOrder = true;
            InitialiseXml();
            // Cleared last, because assigning FileType marks the file as modified.
            _modified = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterFile" /> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public ParameterFile(IDevice device)
            : this()
        {
            // This repeats the base constructor's set-up with the Drive type before serializing
            // the device; the XML is rebuilt so the root carries the new type attribute.
            FileType = ParameterFileType.Drive;
            SaveParametersInNumericalOrder = true;
            InitialiseXml();
            SerializeDevice(device, true);
            _modified = false;
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="ParameterFile"/> class.
        /// </summary>
        /// <param name="parFile"> parameter file to copy </param>
        public ParameterFile(ParameterFile parFile)
            : base(null)
        {
            if (parFile == null)
            {
                throw new ArgumentNullException(nameof(parFile));
            }

            // The source's in-memory values are flushed into its XML first, so the copy picks up
            // unsaved edits and not the last saved state.
            parFile.UpdateXmlData();
            // The load status is discarded, so a source that fails the current version range or
            // lacks a drive section yields a copy without a failure being reported.
            _ = InternalLoadXDoc(new XDocument(parFile._xDoc));
        }
        #endregion Constructors

        #region ~~~~ Static methods ~~~~ 
        /// <summary>
        ///  Creates and initializes a new instance of the <see cref="ParameterFile"/> class
        ///  with the specifed file.
        /// </summary>
        /// <param name="file"> parameter file to load. </param>
        /// <returns> new instance of the <see cref="ParameterFile"/> class </returns>
        /// <exception cref="ParameterFileLoadException">
        ///  Thrown if the specified parameter file cannot be loaded for any reason
        ///  other than the fact that it is missing.
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        ///  Thrown if the specified parameter file cannot be found.
        /// </exception>
        public static ParameterFile LoadFile(string file)
        {
            // Load sets FullPath even on failure, but the instance is only returned when the
            // status is Ok.
            ParameterFile pf = new ParameterFile();
            ParameterFileStatus status = pf.Load(file);
            switch (status)
            {
                case ParameterFileStatus.FileMissing:
                    throw new System.IO.FileNotFoundException();

                case ParameterFileStatus.Ok:
                    return pf;

                default:
                    throw new ParameterFileLoadException(status);
            }
        }
        #endregion ~~~~ Static methods ~~~~ 

        #region ~~~~ IParameterFile ~~~~
        /// <summary>
        ///  Gets the slot objects for the option devices that have been added to this parameter file.
        /// </summary>
        /// <remarks>
        ///  This does not include Slot 0.
        /// </remarks>
        public IEnumerable<IFileSlotData> Slots
        {
            get
            {
                var slots = new List<IFileSlotData>();
                // Options are read from the XML, so the order follows the option elements in the
                // document; a missing or non-positive slot attribute is skipped.
                foreach (var option in DeviceNode.Elements("option"))
                {
                    int slot = option.GetAttributeValueAsInt("slot", 0);
                    if (slot > 0)
                    {
                        slots.Add(GetOption(slot));
                    }
                }
                return slots;
            }
        }

        /// <summary>
        ///  Gets the slot object for the specified slot number.
        /// </summary>
        /// <param name="slotNumber">The slot identifier.</param>
        /// <returns> the requested slot. </returns>
        /// <remarks>
        ///  This also allows Slot 0.
        /// </remarks>
        public IFileSlotData Slot(int slotNumber)
        {
            if (slotNumber == 0)
            {
                // Slot 0 is the drive itself, which serves as its own slot data.
                return this;
            }
            else
            {
                return GetOption(slotNumber);
            }
        }

        /// <summary>
        /// Gets the full file name.
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        ///  Gets or sets a value indicating the type of parameter file.
        /// </summary>
        public ParameterFileType FileType
        {
            get
            {
                return _fileType;
            }
            set
            {
                if (_fileType != value)
                {
                    _fileType = value;
                    SetModified();
                    if ((_xDoc != null) && (_xRoot != null))
                    {
                        // Setting the attribute to null removes it, so a None type leaves no type
                        // attribute in the file.
                        _xRoot.SetAttributeValue("type", _fileType == ParameterFileType.None ? null : _fileType.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ParameterFile" /> is read-only.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ParameterFile" /> is modified.
        /// </summary>
        public bool Modified
        {
            get
            {
                // True if the drive or any option slot carries a user change; slot 0 is covered by
                // the first check.
                if (IsModifiedByUser)
                {
                    return true;
                }
                foreach (var option in Slots)
                {
                    if (option.IsModifiedByUser)
                    {
                        return true;
                    }
                }

                return false;
            }
            set
            {
                // Setting true only marks the drive; setting false clears the drive and every
                // option slot.
                if (value == true)
                {
                    SetModified();
                }
                else
                {
                    ResetModifiedByUser();
                    foreach (var option in Slots)
                    {
                        option.ResetModifiedByUser();
                    }
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the parameter file should save parameter values
        ///  in numerical order.
        /// </summary>
        public bool SaveParametersInNumericalOrder { get; set; }

        /// <summary>
        ///  Gets or sets a value indicating whether parameter values are stored as raw values.
        /// </summary>
        public bool ValuesAreRaw { get; set; }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        public void Create()
        {
            IsReadOnly = false;
            // The root is rebuilt around the current DeviceNode with the default version, so a
            // previously loaded version attribute is dropped.
            InitialiseXml();
        }

        /// <summary>
        /// Creates the specified filename.
        /// </summary>
        /// <param name="filename"> The filename. </param>
        public void Create(string filename)
        {
            FullPath = filename;
            Create();
        }

        /// <summary>
        /// Creates the specified filename.
        /// </summary>
        /// <param name="filename"> The filename. </param>
        /// <param name="classifier">The type of device.</param>
        public void Create(string filename, IClassifier classifier)
        {
            Create(filename);
            Classifier = classifier;
        }

        /// <summary>
        /// Loads the specified filename.
        /// </summary>
        /// <param name="filename"> The filename. </param>
        public ParameterFileStatus Load(string filename)
        {
            return InternalLoad(filename);
        }

        /// <summary>
        /// Saves the current instance of this file.
        /// </summary>
        public ParameterFileStatus Save()
        {
            return InternalSave();
        }

        /// <summary>
        /// Saves the specified
        /// </summary>
        /// <param name="filename"> The filename. </param>
        public ParameterFileStatus SaveAs(string filename)
        {
            FullPath = filename;
            return InternalSave();
        }

        /// <summary>
        ///  Saves the specified drive.
        /// </summary>
        /// <param name="device"> The drive. </param>
        public ParameterFileStatus SaveDevice(IDevice device)
        {
            // FileType is set before Create so the rebuilt root receives the Drive type attribute.
            FileType = ParameterFileType.Drive;
            Create();
            SerializeDevice(device, true);

            // With no path the device is only serialized in memory and Ok is returned without
            // touching disk.
            if (!string.IsNullOrEmpty(FullPath))
            {
                return InternalSave();
            }
            else
            {
                return ParameterFileStatus.Ok;
            }
        }

        /// <summary>
        /// Saves the specified drive.
        /// </summary>
        /// <param name="device"> The drive. </param>
        /// <param name="filename"> The filename. </param>
        public ParameterFileStatus SaveDeviceAs(IDevice device, string filename)
        {
            FileType = ParameterFileType.Drive;
            Create(filename);
            SerializeDevice(device, true);
            return InternalSave();
        }

        /// <summary>
        /// Adds the option base to this Parameter File.
        /// </summary>
        /// <param name="slotNumber">The option slot.</param>
        /// <param name="classifier">The type of device.</param>
        /// <returns>The option that is added or its current value.</returns>
        public IFileSlotData AddOption(int slotNumber, IClassifier classifier)
        {
            // Slot 0 is the drive and negative slots are invalid, so neither can hold an option.
            if (slotNumber <= 0)
            {
                return null;
            }

            // A null classifier is let through, which leaves an empty slot whose classifier is
            // null.
            if ((classifier != null) && (classifier.DeviceType != DeviceType.Option))
            {
                return null;
            }

            // The slot is created if absent; any data already there is cleared below, so re-adding
            // replaces rather than merges.
            DeviceXmlSerializer option = GetOption(slotNumber, true);

            // The classifier of the device on the slot.
            IClassifier oldClassifier = option.Classifier;

            option.ClearAllData();
            option.Classifier = classifier;

            // Flag that the device has been modified and report the change.
            SetModified();
            // The event carries the previous classifier, which is null when the slot was just
            // created.
            OptionChanged?.Invoke(this, new OptionChangedEventArgs(slotNumber, oldClassifier, classifier));

            return option;
        }


        /// <summary>
        /// Adds the option base to this Parameter File.
        /// </summary>
        /// <param name="option">The option base.</param>
        /// <param name="includeParameters">
        ///  if set to <c>true</c> the include the parameters first.
        /// </param>
        /// <param name="fallbackSlotNumber">
        ///  Fallback if the option does not specify the slot.
        /// </param>
        /// <returns> The option that is added or its current value. </returns>
        public IFileSlotData AddOption(IDevice option, bool includeParameters, int fallbackSlotNumber = -1)
        {
            // If the device is the wrong type, do not update.
            if ((option == null) || (option.Classifier == null) || (option.Classifier.DeviceType != DeviceType.Option))
            {
                return null;
            }

            // Get the existing option.
            DeviceXmlSerializer existing = GetOption(option.SlotNumber);

            // If it isn't the same subtype, change the slot first.
            if ((existing == null) || !FenveZa.Devices.Implementation.Classifier.EqualsIgnoreVersion(existing.Classifier, option.Classifier))
            {
                // Add the option.
                DeviceXmlSerializer added = AddOption(option.SlotNumber <= 0 ? fallbackSlotNumber : option.SlotNumber, option.Classifier) as DeviceXmlSerializer;
                if (added != null)
                {
                    // Set the mode
                    if (option.Mode != null)
                    {
                        added.Mode = option.Mode;
                    }

                    // Add parameters; need to use existing model to set up structure.
                    if (includeParameters)
                    {
                        foreach (IParameter par in option.Parameters)
                        {
                            // Parameters are added only when the slot was newly set up; an
                            // existing matching slot keeps its values untouched.
                            added.AddParameterInternal(par, true, false);
                        }
                    }
                }

                // Return
                return added;
            }
            else
            {
                // Classifier was the same, no changes made.
                return existing;
            }
        }

        /// <summary>
        /// Removes an option from this parameter file.
        /// </summary>
        /// <param name="slotNumber">The option slot.</param>
        public void RemoveOption(int slotNumber)
        {
            // Missing slots are ignored silently and raise no event.
            DeviceXmlSerializer option = GetOption(slotNumber);
            if (option != null)
            {
                // The classifier of the device on the slot.
                IClassifier oldClassifier = option.Classifier;

                // Remove the stuff
                option.ClearAllData();
                // Data is cleared before the element is removed so the slot object left behind
                // holds no stale parameters.
                RemoveOptionInternal(slotNumber);
                SetModified();
                OptionChanged?.Invoke(this, new OptionChangedEventArgs(slotNumber, oldClassifier, null));
            }
        }

        /// <summary>
        /// Given a set of metadata, will convert raw values in the parameter file into display values.
        /// </summary>
        /// <param name="slot">The option slot in the file.</param>
        /// <param name="reference">The reference data.</param>
        /// <returns>True for success.</returns>
        /// <remarks>
        /// This only applies if the raw values flag of the slot is raised.
        /// </remarks>
        public bool FixupRawValues(int slot, IParameters reference)
        {
            IFileSlotData parameters = Slot(slot);

            if ((parameters == null) || (reference == null))
            {
                return false;
            }

            // Already converted values report success, so calling this twice does not scale values
            // twice.
            if (!parameters.ParameterValuesAreRaw)
            {
                return true;
            }

            // Iterate all of the parameters.
            foreach (var p in parameters.Parameters)
            {
                // Update their value.
                IParameter reference_parameter = reference.Parameter(p.MenuNumber, p.Number);
                // Parameters with no reference or with zero precision keep their stored value
                // unchanged.
                if (reference_parameter != null && reference_parameter.Precision > 0)
                {
                    // The raw integer becomes a scaled value; for example a raw 1234 with
                    // precision 2 would represent 12.34.
                    p.Value = new PValue(p.Value.AsLong, reference_parameter.Precision);
                }
            }

            // The flag is cleared only after every parameter has been visited.
            parameters.ParameterValuesAreRaw = false;
            return true;
        }

        /// <summary>
        ///  Serializes the device and the options within it into the actual file.
        /// </summary>
        /// <param name="device">The device to serialize.</param>
        /// <param name="includeOptions">True to serialize options.</param>
        public void SerializeDevice(IDevice device, bool includeOptions)
        {
            if ((device == null) || (device.Classifier == null) || (device.Classifier.DeviceType != DeviceType.Drive))
            {
                throw new ArgumentException("device parameter must be a drive.");
            }

            // The XML is rebuilt first so the drive element replaces any earlier one under a fresh
            // root.
            InitialiseXml();
            XElement driveElement = SerializeDevice(device, includeOptions, false);
            _xRoot.AddOrReplaceElement(driveElement);
        }

        /// <summary>
        ///  Updates the internal device data.
        /// </summary>
        /// <param name="device"> The device from which to update the data. </param>
        /// <param name="options">
        ///  Indicate the desired update options.
        /// </param>
        public void UpdateFromDevice(IDevice device, ParameterFileUpdateOptions options)
        {
            // Ignore the request if the device isn't a valid drive.
            if ((device == null) || (device.Classifier == null) || (device.Classifier.DeviceType != DeviceType.Drive))
            {
                throw new ArgumentException("device parameter must be a drive.");
            }

            // Without UpdateOverriddenValues only values absent from the file are filled; with it
            // this whole block is skipped.
            bool onlyDefaults = options.HasFlag(ParameterFileUpdateOptions.UpdateOverriddenValues) == false;
            // KeepExisting only takes effect when defaults alone are being filled.
            bool parametersAreNew = onlyDefaults && options.HasFlag(ParameterFileUpdateOptions.KeepExisting);
            bool removeParameters = options.HasFlag(ParameterFileUpdateOptions.RemoveMissing);
            bool onlyIfValid = options.HasFlag(ParameterFileUpdateOptions.IfValid);
            // Computed before Classifier and Mode are overwritten below, otherwise the comparison
            // would always match.
            bool preserveParameters = FenveZa.Devices.Implementation.Classifier.EqualsIgnoreVersion(Classifier, device.Classifier) && object.Equals(Mode, device.Mode);

            // Update configuration data.
            Classifier = device.Classifier;
            Mode = device.Mode;
            Region = device.Region;
            Model = device.Model;
            Language = device.Language;

            // Update the identifers
            DisplayName = device.DisplayName;
            SerialNumber = device.SerialNumber;
            FirmwareVersion = device.FirmwareVersion;

            FileType = ParameterFileType.Drive;

            // Update values.
            if (onlyDefaults && !(preserveParameters && parametersAreNew))
            {
                foreach (IParameter driveParameter in device.Parameters)
                {
                    IParameter existingParemeter = Parameter(driveParameter.MenuNumber, driveParameter.Number);
                    if (existingParemeter == null)
                    {
                        AddParameterInternal(driveParameter, true, onlyIfValid);
                    }
                    else
                    {
                        if (removeParameters)
                        {
                            // Update existing parameter.
                            ((Parameter)existingParemeter).InternalValue =
                                !onlyIfValid || driveParameter.Value.StatusOk ? existingParemeter.Value : existingParemeter.Default;
                        }
                    }
                }

                // Accessors are recomputed after parameters were added so lookups see the new set.
                UpdateAccessors();
            }

            // Update options.
            if (options.HasFlag(ParameterFileUpdateOptions.UpdateOptions))
            {
                bool onlySameType = options.HasFlag(ParameterFileUpdateOptions.OnlySameType);
                foreach (var option in device.Slots)
                {
                    var file = GetOption(option.Number);

                    if (option.Device != null)
                    {
                        // Determine if the option is equal to the one here.
                        preserveParameters = (file != null) && FenveZa.Devices.Implementation.Classifier.EqualsIgnoreVersion(file.Classifier, option.Device.Classifier);

                        // If we don't want to update the option, skip.
                        if (onlySameType && !preserveParameters)
                        {
                            continue;
                        }

                        if (!preserveParameters)
                        {
                            // A new or changed option type replaces the slot with an empty one;
                            // parameters follow in the pass below.
                            file = AddOption(option.Device, false) as DeviceXmlSerializer;
                        }

                        // The classifier is written even when preserved, so the file takes the
                        // device's current version.
                        file.Classifier = option.Device.Classifier;

                        // Add / remove parameters.
                        if (onlyDefaults && !(preserveParameters && parametersAreNew))
                        {
                            foreach (IParameter driveParameter in option.Device.Parameters)
                            {
                                IParameter existingParemeter = file.Parameter(driveParameter.MenuNumber, driveParameter.Number);
                                if (existingParemeter == null)
                                {
                                    file.AddParameterInternal(driveParameter, true, onlyIfValid);
                                }
                                else
                                {
                                    if (removeParameters)
                                    {
                                        // Update existing parameter.
                                        ((Parameter)existingParemeter).InternalValue =
                                            !onlyIfValid || driveParameter.Value.StatusOk ? existingParemeter.Value : existingParemeter.Default;
                                    }
                                }
                            }

                            // Recompute Parameter accessors.
                            file.UpdateAccessors();
                        }
                    }
                    else if ((file != null) && !onlySameType)
                    {
                        RemoveOption(option.Number);
                    }
                }
            }
        }

        /// <summary>
        /// Exports a device to an XML string.
        /// </summary>
        /// <returns>XML string.</returns>
        public string ToXml()
        {
            UpdateXmlData();
            return _xDoc.ToString();
        }

        /// <summary>
        /// Imports a device from an XML string.
        /// </summary>
        /// <param name="xml">The string.</param>
        /// <returns>A Device object.</returns>
        public static ParameterFile FromXml(string xml)
        {
            XDocument xDoc = XDocument.Parse(xml);
            ParameterFile pf = new ParameterFile();
            ParameterFileStatus status = pf.InternalLoadXDoc(xDoc);
            if (status != ParameterFileStatus.Ok)
            {
                throw new ParameterFileLoadException(status);
            }
            return pf;
        }

        #endregion ~~~~ IParameterFile ~~~~

        #region ~~~~ Private/internal methods ~~~~ 
        /// <summary>
        ///  Initialises the parameter file format.
        /// </summary>
        private void InitialiseXml()
        {
            // New files always carry the default version, whatever range is currently accepted for
            // loading.
            _xRoot = new XElement(RootElementName, new XAttribute("version", ((int)DefaultFileVersion).ToString()), DeviceNode);
            if (FileType != ParameterFileType.None)
            {
                _xRoot.SetAttributeValue("type", FileType.ToString());
            }

            _xDoc = new XDocument(_xRoot);
        }

        private ParameterFileStatus InternalLoad(string file)
        {
            FullPath = file;
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                IgnoreProcessingInstructions = true,
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreWhitespace = true
            };

            XmlReader reader;
            try
            {
                // Creating the reader opens the file, so a missing file is caught here rather than
                // on load.
                reader = XmlReader.Create(file, settings);      // will check if file exists
                // Read-only is taken from the file system attribute at load time.
                IsReadOnly = System.IO.File.GetAttributes(file).HasFlag(System.IO.FileAttributes.ReadOnly);
            }
            catch (System.IO.FileNotFoundException)
            {
                return ParameterFileStatus.FileMissing;
            }

            XDocument doc;
            try
            {
                doc = XDocument.Load(reader);
            }
            catch (XmlException)
            {
                // The reader is closed on both paths; an exception other than XmlException leaves
                // it open.
                reader.Close();
                return ParameterFileStatus.InvalidFormat;
            }

            ParameterFileStatus status = InternalLoadXDoc(doc);
            reader.Close();

            return status;
        }

        private ParameterFileStatus InternalLoadXDoc(XDocument xDoc)
        {
            _xDoc = xDoc;
            _xRoot = _xDoc?.Root;
            if (_xRoot == null || (_xRoot.Name != RootElementName))
            {
                return ParameterFileStatus.InvalidFormat;
            }

            // A missing version attribute becomes -1, which lies below any accepted minimum and
            // reports UnsupportedVersion.
            int fileVersion = _xRoot.GetAttributeValueAsInt("version", -1);
            if (!IsValidFileVersion(fileVersion, out ParameterFileStatus status))
                return status;

            ValuesAreRaw = _xRoot.GetAttributeValueAsBool("rawvalues", false);

            string fileType = _xRoot.GetAttributeValue("type", "");
            // An empty or unrecognised type falls back to None; the FileType setter marks the file
            // modified.
            FileType = fileType != string.Empty ? (System.Enum.TryParse(fileType, out ParameterFileType result) ? result : ParameterFileType.None) : ParameterFileType.None;

            XElement xDriveSection = _xRoot.Element("drive");
            if (xDriveSection == null)
            {
                // Earlier attributes are already applied when the drive section is missing, so a
                // failed load leaves partial state.
                return ParameterFileStatus.InvalidFormat;
            }

            LoadFromXml(xDriveSection);
            return ParameterFileStatus.Ok;
        }


        bool IsValidFileVersion(int version, out ParameterFileStatus status)
        {
            status = ParameterFileStatus.Ok;
            // Versions below the range report UnsupportedVersion; those above report
            // FutureVersion, so callers can tell old files from newer ones.
            if (version < (int)MinParameterFileVersion)
            {
                status = ParameterFileStatus.UnsupportedVersion;
                return false;
            }

            if (version > (int)MaxParameterFileVersion)
            {
                status = ParameterFileStatus.FutureVersion;
                return false;
            }

            return true;
        }

        private void UpdateXmlData()
        {
            if ((_xDoc != null) && (_xRoot != null))
            {
                // The raw flag is written only when set; null removes the attribute so unconverted
                // files stay unmarked.
                _xRoot.SetAttributeValue("rawvalues", ValuesAreRaw ? true.ToString() : null);
                SaveToXml(true, SaveParametersInNumericalOrder);
                // Values are serialized into DeviceNode before it replaces the drive element in
                // the root.
                _xRoot.AddOrReplaceElement(DeviceNode);
            }
        }

        /// <summary>
        /// Saves the xml file as a file.
        /// </summary>
        private ParameterFileStatus InternalSave()
        {
            if (!string.IsNullOrEmpty(FullPath) && (_xDoc != null))
            {
                UpdateXmlData();

                // Missing directories are created before saving; creation failures are not caught
                // here and propagate to the caller.
                if (!string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(FullPath)) && !System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(FullPath)))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FullPath));
                }

                try
                {
                    _xDoc.Save(FullPath);
                }
                catch (UnauthorizedAccessException)
                {
                    return ParameterFileStatus.ReadOnly;
                }
                catch (System.IO.DirectoryNotFoundException)
                {
                    return ParameterFileStatus.FileMissing;
                }
                catch (Exception)
                {
                    return ParameterFileStatus.UnknownError;
                }

                // Clearing flags only after a successful write keeps unsaved changes flagged when
                // the save fails.
                IsReadOnly = false;
                Modified = false;
                return ParameterFileStatus.Ok;
            }
            // Without a path nothing is written and NoFilename is reported.
            return ParameterFileStatus.NoFilename;
        }

        private void ReadInParameters(XElement xsection)
        {
            XElement xpars = xsection.Element("parameters");
            if (xpars != null)
            {
                foreach (IParameter par in xpars.Elements("parameter")
                    .Select(o => ParameterSerializer.FromXml(o))
                    .Where(param => { return param != null; }))
                {
                    AddParameter(par);
                }
            }
        }
        #endregion ~~~~ Private methods ~~~~ 
    }
}
