using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Devices.Metadata;
using FenveZa.Files;
using FenveZa.Parameters.ParameterFile.Internal;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
using FenveZa.Utils;

namespace FenveZa.Parameters.ParameterFile
{
    /// <summary>
    /// Class representing a parameter file
    /// </summary>
    [Export(typeof(IParameterFile))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class ParameterFile : DeviceXmlSerializer, IParameterFile
    {
        private XDocument _xDoc;
        private XElement _xRoot;
        private ParameterFileType _fileType;

        private const string RootElementName = "ParameterFile";
        /// <summary>
        /// Written into the root "version" attribute of every new file; keep it within
        /// MinSchemaVersion..MaxSchemaVersion or files this class writes cannot be loaded back.
        /// </summary>
        private const int SchemaVersion = 4; // the version of the schema with which this class is compatible
        /// <summary>
        /// Files whose version attribute is below this, missing or not an integer (read as -1) fail
        /// with InvalidSchemaVersion.
        /// </summary>
        private const int MinSchemaVersion = 4; // the lowest schema version that we are prepared to open
        private const int MaxSchemaVersion = 4; // the highest schema version that we are prepared to open

        /// <summary>
        /// Event triggered when an option is swapped.
        /// </summary>
        public event EventHandler<OptionChangedEventArgs> OptionChanged;

        #region Constructors

        /// <summary>
        /// Create a basic parameter file
        /// </summary>
        public ParameterFile()
            : base(null, DeviceType.Drive, 0)
        {
            // Set before InitialiseXml so a None type writes no "type" attribute on the root.
            this.FileType = ParameterFileType.None;
            this.SaveParametersInNumericalOrder = true;
            InitialiseXml();
            // avoid a spurious mark as modified
            this._modified = false;
        }

        /// <summary>
        /// Create a parameter file from a device.
        /// </summary>
        /// <param name="device">Contains all the parameters that will be saved.</param>
        public ParameterFile(IDevice device)
            : this()
        {
            // The base constructor chain has already built the XML once; it is rebuilt here so the
            // root carries type="Full" before the device is serialized into it.
            this.FileType = ParameterFileType.Full;
            this.SaveParametersInNumericalOrder = true;
            InitialiseXml();
            SerializeDevice(device, true);
            // avoid a spurious mark as modified
            this._modified = false;
        }

        /// <summary>
        /// Create a copy of the given parameter file
        /// </summary>
        /// <param name="parFile"></param>
        public ParameterFile(ParameterFile parFile)
            : base((DeviceXmlSerializer)null)
        {
            if (parFile == null)
            {
                throw new System.ArgumentNullException("parFile");
            }
            // Flushes the source's in-memory parameters into its XML first, so the copy gets the
            // current values and not the last saved ones.
            parFile.UpdateXmlData();
            // The XDocument copy constructor gives this instance its own tree, so edits to the
            // copy do not change the source's XML.
            InternalLoadXDoc(new XDocument(parFile._xDoc));
        }

        /// <summary>
        /// Loads the given file returning a new ParameterFile
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static ParameterFile LoadFile(string file)
        {
            var pfile = new ParameterFile();
            var status = pfile.Load(file);

            // FileNotFound is turned into the standard exception; any other non-success status is
            // wrapped so the caller can read it from the exception.
            switch (status)
            {
                case ParameterFileStatus.FileNotFound:
                    throw new FileNotFoundException();
                case ParameterFileStatus.Success:
                    break;
                default:
                    throw new ParameterFileLoadException(status);
            }

            return pfile;
        }

        #endregion Constructors


        #region IFile Members
        // --------------- IDeviceParameters -----------------------------
        // see DeviceXmlSerializer
        // --------------- ISlots -----------------------------------------

        /// <summary>
        /// The collection of options represented as file + slot combination.
        /// The file should be empty if an empty slot is encountered.
        /// The total number of sots can be got from this.Slots.Count
        /// </summary>
        public IEnumerable<IFileSlotData> Slots
        {
            get
            {
                var res = new List<IFileSlotData>();
                var elList = DeviceNode.Elements("option");
                foreach (var optionNode in elList)
                {
                    // Option elements with no slot attribute, or a slot of zero or less, are
                    // skipped, so slot 0 (the drive itself) never appears in this list.
                    var slot = optionNode.GetAttributeValueAsInt("slot", 0);
                    if (slot > 0)
                    {
                        res.Add(GetOption(slot, false));
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Return the Option at the given slot number (zero based) or null if not set
        /// </summary>
        /// <param name="slotNumber"></param>
        /// <returns></returns>
        public IFileSlotData Slot(int slotNumber)
        {
            // Slot 0 is the drive held by this file; any other number is looked up among the
            // option elements and gives null when there is none.
            return (slotNumber == 0) ? this : (IFileSlotData)GetOption(slotNumber, false);
        }
        // --------------- IFileSlotData ----------------------------------
        // see DeviceXmlSerializer
        /// <summary>
        /// The full path of the file
        /// </summary>
        public string FullPath { get; private set; }
        /// <summary>
        /// Get/set the file type of this file
        /// </summary>
        public ParameterFileType FileType
        {
            get { return _fileType; }
            set {
                if (_fileType != value)
                {
                    _fileType = value;
                    // Called even when no XML exists yet, so a type change counts as a
                    // modification from the start.
                    SetModified();      // changing the type could affect whether it can be edited
                    // if we have already got an xml structure then we need to update it
                    if (this._xDoc != null && this._xRoot != null)
                        this._xRoot.SetAttributeValue("type", (_fileType == ParameterFileType.None) ? null : _fileType.ToString());
                }
            }
        }
        /// <summary>
        /// Retrieve true if the file is readonly.
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// True if this file has been modified since the last Save
        /// </summary>
        public bool Modified
        {
            get {
                if (this.IsModifiedByUser)
                {
                    return true;
                }
                // Only options with a positive slot are checked, which is all that Slots returns.
                foreach (var slot in this.Slots)
                {
                    if (slot.IsModifiedByUser)
                    {
                        return true;
                    }
                }
                return false;
            }
            set {
                if (value)
                {
                    SetModified();
                }
                else
                {
                    // Clearing resets the drive and every option, because the getter reports true
                    // if any one of them is modified.
                    ResetModifiedByUser();
                    foreach (var slot in this.Slots)
                    {
                        slot.ResetModifiedByUser();
                    }
                }
            }
        }
        /// <summary>
        /// Convenience attribute for controlling whether on load/save parameters are reordered into 
        /// numerical order.
        /// </summary>
        public bool SaveParametersInNumericalOrder { get; set; }
        /// <summary>
        /// Convenience attribute for controlling whether user parameters are loaded raw.
        /// </summary>
        public bool ValuesAreRaw { get; set; }

        #region Methods

        /// <summary>
        /// Create a possibly empty file
        /// </summary>
        public void Create()
        {
            IsReadOnly = false;
            // Replaces the root and document but keeps the current DeviceNode and FileType, so
            // existing device data is still attached to the new root.
            InitialiseXml();
        }

        /// <summary>
        /// Create a possibly empty file that will be saved to the given filename
        /// </summary>
        /// <param name="filename"></param>
        public void Create(string filename)
        {
            this.FullPath = filename;
            Create();
        }

        /// <summary>
        /// Create a possibly empty file that will be saved to the given filename and give it the
        /// specified classifier.
        /// </summary>
        /// <param name="filename">Path and filename of the parameter file in which to store the data</param>
        /// <param name="classifier">classifier for the device with which the data will be associated</param>
        public void Create(string filename, IClassifier classifier)
        {
            Create(filename);
            // Set after Create so the classifier is applied to the freshly initialised structure.
            Classifier = classifier;
        }

        /// <summary>
        /// Load the file into this class overwritting any current data.
        /// </summary>
        /// <param name="filename">name of parameter file to load</param>
        /// <returns>a ParameterFileStatus code, Success on success</returns>
        public ParameterFileStatus Load(string filename)
        {
            // do not save the currently opened file before loading the new one! It is
            // up to the caller to do so if they want.
            return InternalLoad(filename);
        }

        /// <summary>
        /// Save the parameter file to disk under its current filename
        /// </summary>
        public ParameterFileStatus Save()
        {
            return InternalSave();
        }

        /// <summary>
        /// Save the parameter file to disk under a new name
        /// </summary>
        /// <param name="filename"></param>
        public ParameterFileStatus SaveAs(string filename)
        {
            this.FullPath = filename;
            return InternalSave();
        }

        #endregion Methods

        // --------------- IDeviceParameters ------------------------------
        // see DeviceXmlSerializer

        #region Shortcuts

        /// <summary>
        /// Serializes the given device overwriting the current content, then saves the file if it
        /// has a filename.
        /// </summary>
        /// <param name="device">Device to serialize</param>
        /// <returns>File status, Success on success</returns>
        public ParameterFileStatus SaveDevice(IDevice device)
        {
            // Set before Create so InitialiseXml writes type="Full" on the new root.
            FileType = ParameterFileType.Full;
            Create();
            SerializeDevice(device, true);
            // A file with no path is serialized in memory only, and Success is returned without
            // touching disk.
            return (String.IsNullOrEmpty(FullPath)) ? ParameterFileStatus.Success : InternalSave();
        }

        /// <summary>
        /// Serializes the given device overwriting the current content.
        /// The file will be saved under the new filename, then immediately saved.
        /// </summary>
        /// <param name="device">Device to serialize</param>
        /// <param name="filename">filepath to save to</param>
        /// <returns>File status, Success on success</returns>
        public ParameterFileStatus SaveDeviceAs(IDevice device, string filename)
        {
            FileType = ParameterFileType.Full;
            Create(filename);
            SerializeDevice(device, true);
            return InternalSave();
        }

        /// <summary>
        /// Adds an option with the given classifier at the given slot, clearing any data held there.
        /// Returns null if the slot number is not positive or the classifier is not for an option.
        /// </summary>
        /// <param name="slotNumber">desired slot</param>
        /// <param name="classifier">classifier of the option</param>
        /// <returns></returns>
        public IFileSlotData AddOption(int slotNumber, IClassifier classifier)
        {
            if (slotNumber <= 0)
            {
                return null;
            }
            // A null classifier is allowed and gives an empty slot entry; only a non-option
            // classifier is refused.
            if (classifier != null && classifier.DeviceType != DeviceType.Option)
            {
                return null;
            }
            // Passing true creates the option element when the slot has none, so option is never
            // null past this point.
            var option = GetOption(slotNumber, true);
            var prevClassifier = option.Classifier;
            // Data from whatever option was there before is cleared even if it had the same
            // classifier.
            option.ClearAllData();
            option.Classifier = classifier;
            SetModified();
            // Copied to a local so a handler detached on another thread between the check and the
            // call does not cause a null call.
            var handler = OptionChanged;
            if (handler != null)
            {
                handler(this, new OptionChangedEventArgs(slotNumber, prevClassifier, classifier));
            }
            return option;
        }

        /// <summary>
        /// Adds an option to the drive - populates the parameter file od the current (this) device with the
        /// parameters associated with the option. Note the this device must be a drive.
        /// </summary>
        /// <param name="option">Option to add</param>
        /// <param name="includeParameters">True if you wish to also store the option's parameters</param>
        /// <param name="fallbackSlotNumber">Specifies the slot number to use if the supplied option has no
        /// valid slot number.</param>
        public IFileSlotData AddOption(IDevice option, bool includeParameters, int fallbackSlotNumber = -1)
        {
            if (option == null || option.Classifier == null || option.Classifier.DeviceType != DeviceType.Option)
            {
                return null;
            }
            // If the same option type (version ignored) is already at this slot, it is returned
            // unchanged and its parameters are not copied.
            var existing = GetOption(option.SlotNumber, false);
            if (existing == null || !Devices.Implementation.Classifier.EqualsIgnoreVersion(existing.Classifier, option.Classifier))
            {
                // An option reporting slot 0 or less goes to fallbackSlotNumber; the default of -1
                // makes AddOption return null, and so does this method.
                var fsData = AddOption(option.SlotNumber <= 0 ? fallbackSlotNumber : option.SlotNumber, option.Classifier) as DeviceXmlSerializer;
                if (fsData != null)
                {
                    if (option.Mode != null)
                    {
                        // A null mode on the device keeps the mode already held in the file.
                        fsData.Mode = option.Mode;
                    }
                    if (includeParameters)
                    {
                        foreach (var parameter in option.Parameters)
                        {
                            fsData.AddParameterInternal(parameter, true, false);
                        }
                    }
                }
                return fsData;
            }
            // we just return the existing
            return existing;
        }

        /// <summary>
        /// Removes the option at the specified slot if there is one there
        /// </summary>
        /// <param name="slotNumber"></param>
        public void RemoveOption(int slotNumber)
        {
            var existing = GetOption(slotNumber, false);
            if (existing != null)
            {
                var prevClassifier = existing.Classifier;
                // Cleared before the element is removed so the option object still held by callers
                // no longer carries stale values.
                existing.ClearAllData();
                RemoveOptionInternal(slotNumber);
                SetModified();
                var handler = OptionChanged;
                if (handler != null)
                {
                    handler(this, new OptionChangedEventArgs(slotNumber, prevClassifier, null));
                }
            }
        }

        /// <summary>
        /// Applies the device metadata from the specified parameter set to fixup the raw values in this file
        /// if the raw values flag is set.
        /// </summary>
        /// <param name="slot">Specifies which device's parameters to fixup - 0 for the drive and higher values for the options</param>
        /// <param name="reference">Collection of reference metadata - normally the device for which the file is
        /// being fixed up will be used.</param>
        public bool FixupRawValues(int slot, IParameters reference)
        {
            var option = Slot(slot);
            if (option == null || reference == null)
            {
                return false;
            }
            if (!option.ParameterValuesAreRaw)
            {
                // Already-scaled values are left alone, so calling this twice does not apply the
                // precision twice.
                return true; // values are not raw - nothing to fix up
            }
            foreach (var parameter in option.Parameters)
            {
                var refParam = reference.Parameter(parameter.MenuNumber, parameter.Number);
                // Parameters the reference does not know, or that have precision 0, keep their raw
                // integer value unchanged.
                if (refParam != null && refParam.Precision > 0)
                {
                    // The stored integer is reinterpreted at the reference precision, e.g. raw
                    // 1234 with precision 2 becomes 12.34.
                    parameter.Value = new PValue(parameter.Value.AsLong, refParam.Precision);
                }
            }
            // Cleared only after every parameter is converted, which marks the whole slot as no
            // longer raw.
            option.ParameterValuesAreRaw = false;
            return true;
        }

        /// <summary>
        /// Serializes the given drive into this file, replacing the current content.
        /// </summary>
        /// <param name="device">Drive to serialize</param>
        /// <param name="includeOptions">True if you wish to also store the option information</param>
        public void SerializeDevice(IDevice device, bool includeOptions)
        {
            // Only drives are accepted because options are written as children of the drive
            // element, not at the root.
            if (device == null || device.Classifier == null || device.Classifier.DeviceType != DeviceType.Drive)
            {
                throw new System.ArgumentException("device parameter must be a drive.");
            }
            // Rebuilds the root first so the new drive element replaces all previous content.
            InitialiseXml();
            var deviceElement = SerializeDevice(device, includeOptions, false);
            this._xRoot.AddOrReplaceElement(deviceElement, false);
        }


        #endregion Shortcuts

        #region Upgrade file

        /// <summary>
        /// Updates the this file from the information stored in a device.
        /// </summary>
        /// <param name="device">Device from which the information will be used to update this file</param>
        /// <param name="options">Controls which device information elements will be updated from the device.</param>
        public void UpdateFromDevice(IDevice device, ParameterFileUpdateOptions options)
        {
            if (device == null || device.Classifier == null || device.Classifier.DeviceType != DeviceType.Drive)
            {
                throw new System.ArgumentException("device parameter must be a drive.");
            }
            // Parameter values are only touched when the Default flag is absent from options.
            var updateNullValues = (options & ParameterFileUpdateOptions.Default) == 0;
            var allStatic = updateNullValues && ((options & ParameterFileUpdateOptions.AllParameters) != 0);

            var updateDefaults = (options & ParameterFileUpdateOptions.ParameterDefaults) != 0;
            var updateCurrentValue = (options & ParameterFileUpdateOptions.ParameterValues) != 0; // default to current values

            // Computed before the identity fields are copied below, because after that the
            // classifier and mode would always match.
            var sameVersion = Devices.Implementation.Classifier.EqualsIgnoreVersion(this.Classifier, device.Classifier) && Object.Equals(this.Mode, device.Mode);
            // A file already for the same drive type and mode, with AllParameters requested, keeps
            // its parameter values.
            var updateParams = updateNullValues && !(sameVersion && allStatic);
            // This updates all the information at data level from the drive
            this.Classifier = device.Classifier;
            this.Mode = device.Mode;
            this.Region = device.Region;
            this.Model = device.Model;
            this.Language = device.Language;
            this.DisplayName = device.DisplayName;
            this.SerialNumber = device.SerialNumber;
            this.FirmwareVersion = device.FirmwareVersion;
            // Updating from a drive always makes this a full parameter file, whatever type it had
            // before.
            this.FileType = ParameterFileType.Full;

            if (updateParams)
            {
                // we want to update the parameter values
                foreach (var parameter in device.Parameters)
                {
                    var param = this.Parameter(parameter.MenuNumber, parameter.Number);
                    if (param == null)
                    {
                        // Parameters the file lacks are added from the device, with defaults
                        // included when ParameterDefaults is set.
                        AddParameterInternal(parameter, true, updateDefaults);
                    }
                    else if (updateCurrentValue)
                    {
                        var p = (Parameter)param;
                        // When defaults are requested and the device value has a bad status, the
                        // stored default is used instead.
                        p.InternalValue = ((updateDefaults && !parameter.Value.StatusOk)) ? param.Default : parameter.Value;
                    }
                }
                // finally force the accessors to get updated
                UpdateAccessors();
            }

            if ((options & ParameterFileUpdateOptions.Slots) != 0)
            {
                // when set, options in this file are neither replaced nor removed
                var removeMissing = (options & ParameterFileUpdateOptions.RemoveMissingOptions) != 0;

                foreach (var slot in device.Slots)
                {
                    var option = GetOption(slot.Number, false);
                    if (slot.Device != null)
                    {
                        // a different option at this slot is only replaced when the flag is clear
                        sameVersion = (option != null && Devices.Implementation.Classifier.EqualsIgnoreVersion(option.Classifier, slot.Device.Classifier));
                        if (!removeMissing || sameVersion)
                        {
                            if (!sameVersion)
                            {
                                // we don't have the same type in the target at this slot
                                // AddOption will mark this file as modified
                                option = AddOption(slot.Device, false) as DeviceXmlSerializer;
                            }
                            // Runs for a matching option too, so region, model and version follow
                            // the device even when nothing else changes.
                            option.Classifier = slot.Device.Classifier; // update the option parameters to this region/model etc
                            if (updateNullValues && !(sameVersion && allStatic))
                            {
                                foreach (var parameter in slot.Device.Parameters)
                                {
                                    var param = option.Parameter(parameter.MenuNumber, parameter.Number);
                                    if (param == null)
                                    {
                                        option.AddParameterInternal(parameter, true, updateDefaults);
                                    }
                                    else if (updateCurrentValue)
                                    {
                                        var p = (Parameter)param;
                                        p.InternalValue = ((updateDefaults && !parameter.Value.StatusOk)) ? param.Default : parameter.Value;
                                    }
                                }
                                // finally force the accessors to get updated
                                option.UpdateAccessors();
                            }
                        }
                    }
                    else if (option != null && !removeMissing)
                    {
                        // remove the option from the file
                        RemoveOption(slot.Number);
                    }
                }
            }
        }

        #endregion Upgrade file
        #endregion IFile Members

        #region IFileSerializer Members
        /// <summary>
        /// Convert the device to an XML string based content.
        /// </summary>
        public string ToXml()
        {
            // Flushes in-memory parameters into the XML first, or the string would show the last
            // loaded or saved state.
            UpdateXmlData();
            return _xDoc.ToString();
        }

        /// <summary>
        /// Convert an XML string to a file and returns it. Throws a ParameterFileLoadException if the
        /// XML is not a valid parameter file.
        /// </summary>
        /// <param name="xml"></param>
        public static ParameterFile FromXml(string xml)
        {
            // Malformed XML throws XmlException from here rather than ParameterFileLoadException.
            var xDoc = XDocument.Parse(xml);
            var pf = new ParameterFile();
            var status = pf.InternalLoadXDoc(xDoc);
            if (status != ParameterFileStatus.Success)
            {
                throw new ParameterFileLoadException(status);
            }
            return pf;
        }
        #endregion IFileSerializer Members

        #region Private
        /// <summary>
        /// Ensure all the internal XML structures are initialised
        /// </summary>
        private void InitialiseXml()
        {
            // DeviceNode is attached directly, so the root holds the current device element
            // without a copy.
            _xRoot = new XElement(RootElementName,
                new XAttribute("version", SchemaVersion.ToString()), DeviceNode
                    );
            // set the file type if known
            if (FileType != ParameterFileType.None)
            {
                _xRoot.SetAttributeValue("type", FileType.ToString());
            }
            _xDoc = new XDocument(_xRoot);
        }

        /// <summary>
        /// Implementation of the load function as described above
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private ParameterFileStatus InternalLoad(string file)
        {
            FullPath = file;

            // DTDs and processing instructions are ignored and no resolver is set, so a loaded
            // file cannot pull in external content.
            var settings = new XmlReaderSettings
            {
                IgnoreProcessingInstructions = true,
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null,
                IgnoreWhitespace = true
            };
            XmlReader xmlReader;
            try
            {
                xmlReader = XmlReader.Create(file, settings);
                // The read-only flag comes from the file system attribute, not from anything in
                // the XML.
                IsReadOnly = new FileInfo(file).Attributes.HasFlag(FileAttributes.ReadOnly);
            }
            catch (FileNotFoundException)
            {
                // Only a missing file is mapped to a status; other I/O errors such as a missing
                // directory propagate to the caller.
                return ParameterFileStatus.FileNotFound;
            }

            XDocument xDoc;
            try
            {
                xDoc = XDocument.Load(xmlReader);
            }
            catch (XmlException)
            {
                // The reader is closed here because the normal close below is not reached on this
                // path.
                xmlReader.Close();
                return ParameterFileStatus.InvalidFormat;
            }

            var status = InternalLoadXDoc(xDoc);

            xmlReader.Close();

            return status;
        }

        /// <summary>
        /// Internal XDoc load routine given a loaded XML structure, and validates that the structure
        /// is a parameter file of a supported schema version.
        /// </summary>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        private ParameterFileStatus InternalLoadXDoc(XDocument xDoc)
        {
            // The document is assigned before it is checked, so a failed load still replaces the
            // current XML.
            _xDoc = xDoc;
            _xRoot = (_xDoc != null) ? _xDoc.Root : null;

            if (_xRoot == null || _xRoot.Name != RootElementName)
            {
                return ParameterFileStatus.InvalidFormat;
            }

            // check the schema version we only operate over the range MinSchemaVersion - MaxSchemaVersion
            var version = _xRoot.GetAttributeValueAsInt("version", -1);
            if (!IsValidSchemaVersion(version))
            {
                return (ParameterFileStatus.InvalidSchemaVersion);
            }

            ValuesAreRaw = _xRoot.GetAttributeValueAsBool("rawvalues", false);

            var fileTypeStr = _xRoot.GetAttributeValue("type", "");
            // An unrecognised type string is read as None rather than failing the load.
            if (fileTypeStr != string.Empty)
            {
                ParameterFileType pft;
                FileType = Enum.TryParse(fileTypeStr, out pft) ? pft : ParameterFileType.None;
            }
            else
            {
                FileType = ParameterFileType.None;
            }

            // load the device
            var deviceNode = _xRoot.Element("drive");
            // A file without a "drive" child is rejected even if the root and version are valid.
            if (deviceNode == null)
            {
                return ParameterFileStatus.InvalidFormat;
            }

            LoadFromXml(deviceNode);

            return ParameterFileStatus.Success;
        }

        private bool IsValidSchemaVersion(int version)
        {
            return (version >= MinSchemaVersion) && (version <= MaxSchemaVersion);
        }

        /// <summary>
        /// Updates a set of XElements which represent the current state of all parameter information
        /// in this class before we save to an external file or acquire an XML string.
        /// </summary>
        private void UpdateXmlData()
        {
            if (this._xDoc != null && this._xRoot != null)
            {
                // A null value removes the attribute, so files without raw values carry no
                // "rawvalues" flag.
                this._xRoot.SetAttributeValue("rawvalues", (ValuesAreRaw) ? true.ToString() : null);
                // serialize the device internally into an XElement which may be output via another mechanism
                SaveToXml(true, SaveParametersInNumericalOrder);
                // ensure the root is updated
                this._xRoot.AddOrReplaceElement(DeviceNode, false);
            }
        }

        /// <summary>
        /// Internal save method
        /// </summary>
        /// <returns></returns>
        private ParameterFileStatus InternalSave()
        {
            if (!String.IsNullOrEmpty(FullPath) && _xDoc != null)
            {
                UpdateXmlData();
                var directory = System.IO.Path.GetDirectoryName(FullPath);
                // A bare filename has no directory part and is saved relative to the working
                // directory without creating anything.
                if (!String.IsNullOrEmpty(directory) && !System.IO.Directory.Exists(directory))
                    System.IO.Directory.CreateDirectory(directory);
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
                    return ParameterFileStatus.FileNotFound;
                }
                catch (Exception)
                {
                    return ParameterFileStatus.SaveFailed;
                }
                IsReadOnly = false;
                // Cleared only after a successful write, so a failed save leaves the file marked
                // modified.
                Modified = false;
                return ParameterFileStatus.Success;
            }
            return ParameterFileStatus.NoFileName;
        }

        /// <summary>
        /// Reads the parameters in the given section into the parameter list.
        /// </summary>
        /// <param name="xsection"></param>
        private void ReadInParameters(XElement xsection)
        {
            var xpars = xsection.Element("parameters");
            if (xpars != null)
            {
                // Parameter elements the serializer cannot read come back null and are dropped
                // without error.
                foreach (var param in xpars.Elements("parameter").Select(ParameterSerialiser.FromXml).Where(param => param != null))
                {
                    AddParameter(param);
                }
            }
        }
        #endregion Private
    }
}
