/*
 * Holds the fixed header of a drive parameter file and converts it between three forms: the binary
 * header at the start of a file, a device configuration object, and values taken from a device or
 * file slot. Deserialize reads a 32-bit identifier and, for macro and difference files, fourteen
 * more 32-bit fields followed by 20 padding bytes; a raw file header is the identifier alone.
 * Serialize writes the same layout back. FromDevice and FromParameterFile fill the fields from a
 * device's model, mode, region, classifier and option slots. GetModel, ActualVoltage and
 * GetDeviceConfiguration decode those fields again. Until IsValid is set, most members return null
 * or an invalid marker, or throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Services.Parameters.Gt8RawParameterFile;
using FenveZa.Slots;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    public struct ParameterFileHeader
    {
        /// <summary>
        /// Number of bytes skipped after DriveFamily when reading, and written as zeros when
        /// saving.
        /// </summary>
        private const int HeaderPadding = 20;

        /// <summary>
        /// These are the identifier values that select the file type. After Deserialize, any other
        /// value leaves the header invalid.
        /// </summary>
        private const UInt32 DiffParFileId = 0x50415200;
        private const UInt32 MacroFileId = 0x4D414300;
        private const UInt32 RawParFileId = 0x52504600;

        /// <summary>
        /// Identifier is private, so it is set only by FromDevice or Deserialize and is exposed
        /// through FileType.
        /// </summary>
        private UInt32 Identifier;
        public UInt32 Version;
        public UInt32 DriveMode;
        public UInt32 Cloning;
        public UInt32 MaximumHeavyDutyRating;
        /// <summary>
        /// Current ratings are stored as integers with an implied number of decimal places, which
        /// depends on the family (see SetCurrentRatingDPs).
        /// </summary>
        public UInt32 MaximumRatedCurrent;
        public UInt32 FullScaleCurrent;
        public UInt32 VoltageRating;
        public UInt32 DefaultsPreviouslyLoaded;
        public UInt32 DriveDerivative;
        public UInt32 Slot1Id;
        public UInt32 Slot2Id;
        public UInt32 Slot3Id;
        public UInt32 Slot4Id;
        public UInt32 DriveFamily;

        /// <summary>
        /// Filled by the first successful GetDeviceConfiguration call. Because the header is a
        /// struct, each copy carries its own field, and a copy taken before that call does not see
        /// the cached object.
        /// </summary>
        private IDeviceConfiguration _cachedDeviceConfig;

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Well he did ask for it")]
        public RawParameterFileType FileType
        {
            get
            {
                // Example: an identifier equal to MacroFileId gives Macro, while a default header
                // with identifier 0 gives Unknown.
                switch (Identifier)
                {
                    case MacroFileId:
                        return RawParameterFileType.Macro;
                    case DiffParFileId:
                        return RawParameterFileType.DifferenceFromDefault;
                    case RawParFileId:
                        return RawParameterFileType.Normal;
                }

                return RawParameterFileType.Unknown;
            }
        }

        public bool IsValid { get; private set; }

        public bool HasDeviceInfo
        {
            get
            {
                // A raw file stores only its identifier, so only macro and difference headers
                // carry drive fields.
                return IsValid && (Identifier == DiffParFileId || Identifier == MacroFileId);
            }
        }

        public bool Bootable
        {
            get
            {
                // A Cloning value of 4 counts as bootable. The setter stores 4 or 0 and so
                // replaces any other value, and it does not check HasDeviceInfo.
                return HasDeviceInfo && Cloning == 4;
            }
            set
            {
                Cloning = (uint)(value ? 4 : 0);
            }
        }

        /// <summary>
        /// Construct a header from an existing .mac or .par file from Unidrive M, Digitax ST or Digitax M based
        /// on the values within the header.
        /// </summary>
        /// <param name="file">A reference to the IParameterFile containing slot information.</param>
        /// <param name="slotNumber">The slot to read properties from.</param>
        /// <param name="fileType">The type of file to produce in result Header.</param>
        /// <param name="fallbackConfiguration">A overriding slot configuration.</param>
        /// <param name="useNormalDuty">A boolean flag to indicate using the normal duty current rating limits rather than heavy duty</param>
        /// <returns>A ParameterFileHeader representing the configuration of the drive in slotNumber.</returns>
        public static ParameterFileHeader FromParameterFile(IParameterFile file, int slotNumber, RawParameterFileType fileType, IDeviceConfiguration fallbackConfiguration = null, bool useNormalDuty = false)
        {
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }

            // The slot is passed on as the device, so if the lookup yields null, FromDevice throws
            // ArgumentNullException for device.
            var slot = file.Slot(slotNumber);

            return FromDevice(slot, fileType, fallbackConfiguration, useNormalDuty);
        }

        /// <summary>
        /// Construct a header from a device, either an actual device or a slot, based
        /// on the supplied values.
        /// </summary>
        /// <param name="type">The type of the file to produce</param>
        /// <param name="device">The device used to generate the header values.</param>
        /// <param name="fallbackConfiguration">An overriding slot configuration.</param>
        /// <param name="useNormalDuty">A boolean flag to indicate using the normal duty current rating limits rather than heavy duty</param>
        /// <returns>A ParameterFileHeader representing the configuration of the supplied device.</returns>
        public static ParameterFileHeader FromDevice(IDeviceConfiguration device, RawParameterFileType type, IDeviceConfiguration fallbackConfiguration = null, bool useNormalDuty = false)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // A raw header needs only its identifier, so the device's values are not read. Unknown
            // and any other type throw.
            if (type == RawParameterFileType.Normal)
            {
                return new ParameterFileHeader { Identifier = RawParFileId, IsValid = true };
            }

            if (type != RawParameterFileType.Macro && type != RawParameterFileType.DifferenceFromDefault)
            {
                throw new ArgumentOutOfRangeException("type");
            }

            var hdr = new ParameterFileHeader();
            hdr.Identifier = type == RawParameterFileType.Macro ? MacroFileId : DiffParFileId;

            // Each of model, mode and region comes from fallbackConfiguration only when the device
            // lacks it. With neither source, the related header fields stay zero.
            var model = device.Model ?? (fallbackConfiguration != null ? fallbackConfiguration.Model : null);
            var mode = device.Mode ?? (fallbackConfiguration != null ? fallbackConfiguration.Mode : null);
            var region = device.Region ?? (fallbackConfiguration != null ? fallbackConfiguration.Region : null);

            if (model != null)
            {
                var heavyrating = new FixedPointValue();

                // Ratings are read from the model's constant properties as invariant-culture
                // strings and parsed as fixed-point numbers. The heavy-duty rating uses 3 decimal
                // places for DD and 2 for UnidriveM and DigitaxM, and the other two ratings use 3
                // for all of these.
                FixedPointValue.TryParse(GetBaseValueString(model, "HDDriveRatedCurrentA"), NumberFormatInfo.InvariantInfo, SetCurrentRatingDPs(device.Classifier, 3, 2), out heavyrating);

                var normalrating = new FixedPointValue();

                FixedPointValue.TryParse(GetBaseValueString(model, "NDDriveRatedCurrentA"), NumberFormatInfo.InvariantInfo, SetCurrentRatingDPs(device.Classifier, 3, 3), out normalrating);

                var fullscale = new FixedPointValue();

                FixedPointValue.TryParse(GetBaseValueString(model, "FullScaleCurrentKc"), NumberFormatInfo.InvariantInfo, SetCurrentRatingDPs(device.Classifier, 3, 3), out fullscale);

                // When the model gives no normal-duty rating, the heavy-duty rating is parsed
                // again with 3 places and stored as the rated current instead.
                if (normalrating.Value == 0)
                {
                    FixedPointValue.TryParse(GetBaseValueString(model, "HDDriveRatedCurrentA"), NumberFormatInfo.InvariantInfo, SetCurrentRatingDPs(device.Classifier, 3, 3), out normalrating);
                }

                // A multiplier above 1 scales all three stored values: a parsed value of 12000
                // with Multiplier 2 is stored as 24000. A multiplier of 0 or 1 leaves the values
                // unscaled.
                if (model.Multiplier > 1)
                {
                    hdr.MaximumHeavyDutyRating = (uint)(heavyrating.Value * model.Multiplier);
                    hdr.MaximumRatedCurrent = (uint)(normalrating.Value * model.Multiplier);
                    hdr.FullScaleCurrent = (uint)(fullscale.Value * model.Multiplier);
                }
                else
                {
                    hdr.MaximumHeavyDutyRating = (uint)heavyrating.Value;
                    hdr.MaximumRatedCurrent = (uint)normalrating.Value;
                    hdr.FullScaleCurrent = (uint)fullscale.Value;
                }

                hdr.VoltageRating = GetDeviceVoltageCode(device.Classifier, model);
            }

            if (mode != null)
            {
                // The numeric values of mode and region are stored directly as unsigned 32-bit
                // fields.
                hdr.DriveMode = (uint)mode.Value;
            }

            if (region != null)
            {
                hdr.DefaultsPreviouslyLoaded = (uint)region.Value;
            }

            // Family, derivative and slot IDs are filled only for a drive classifier. For other
            // device types they stay zero.
            if (device.Classifier != null &&
                device.Classifier.DeviceType == DeviceType.Drive)
            {
                if (device.Classifier.Family != null)
                {
                    hdr.DriveFamily = (uint)device.Classifier.Family.Value;
                }

                if (device.Classifier.Product != null)
                {
                    hdr.DriveDerivative = (uint)device.Classifier.Product.Value;
                }

                var slotdict = new Dictionary<int, IDeviceConfiguration>();

                // A file slot accessor gives configurations keyed by slot number. Otherwise the
                // slots come from the device or, failing that, from fallbackConfiguration, and
                // slots whose Device is null are skipped. Dictionary.Add throws if two slots
                // report the same number.
                if (device is IFileSlotAccessor)
                {
                    foreach (var slot in ((IFileSlotAccessor)device).Slots)
                    {
                        slotdict.Add(slot.SlotNumber, slot);
                    }
                }
                else
                {
                    ISlotAccessor slotsFromDevice = device as ISlotAccessor ?? fallbackConfiguration as ISlotAccessor;

                    if (slotsFromDevice != null)
                    {
                        foreach (var slot in slotsFromDevice.Slots)
                        {
                            if (slot.Device != null)
                            {
                                slotdict.Add(slot.Number, slot.Device);
                            }
                        }
                    }
                }

                // Only slots 1 to 4 have header fields, so any other slot number is ignored.
                foreach (var kvp in slotdict)
                {
                    if (kvp.Value.Classifier != null && kvp.Value.Classifier.Product != null)
                    {
                        switch (kvp.Key)
                        {
                            case 1:
                                // A slot whose classifier has no Product is skipped above, so its
                                // ID stays zero.
                                hdr.Slot1Id = (uint)kvp.Value.Classifier.Product.Value;
                                break;
                            case 2:
                                hdr.Slot2Id = (uint)kvp.Value.Classifier.Product.Value;
                                break;
                            case 3:
                                hdr.Slot3Id = (uint)kvp.Value.Classifier.Product.Value;
                                break;
                            case 4:
                                hdr.Slot4Id = (uint)kvp.Value.Classifier.Product.Value;
                                break;
                        }

                    }
                }

            }

            // IsValid is set even when the model, mode, region or classifier was missing, so a
            // valid header can hold zero fields.
            hdr.IsValid = true;

            return hdr;
        }

        /// <summary>
        /// Set the pp value to be either 2 or 3 dependant on the amount of precision for the drive current ratings.
        /// </summary>
        /// <param name="classifier">the Classifier of the drive being read</param>
        /// <param name="gtDps">the amount of precision required for the DD range</param>
        /// <param name="olympianDps">the amount of precision required for Digitax range and Unidrive M</param>
        private static int SetCurrentRatingDPs(IClassifier classifier, int gtDps, int olympianDps)
        {
            // With a missing classifier or family, or a family other than DD, UnidriveM or
            // DigitaxM, the value stays at 3 places.
            var currentRatingsPrecision = 3;

            if (classifier != null
                && classifier.Family != null)
            {
                switch (classifier.Family.Value)
                {
                    case (int)GTFamily.DD:
                        currentRatingsPrecision = gtDps;
                        break;
                    case (int)GTFamily.UnidriveM:
                    case (int)GTFamily.DigitaxM:
                        currentRatingsPrecision = olympianDps;
                        break;
                }
            }

            return currentRatingsPrecision;
        }

        /// <summary>
        /// Maps the model voltage to a family-specific code. UnidriveM and DigitaxM count from 110
        /// (110→0 up to 690→4), and DD counts from 200 (200→0 up to 690→3). Unlisted voltages,
        /// other families and missing inputs give 0, the same code as the lowest listed voltage.
        /// ActualVoltage performs the reverse mapping.
        /// </summary>
        private static uint GetDeviceVoltageCode(IClassifier classifier, IModel model)
        {
            var voltageCode = 0;

            if (classifier != null
                && classifier.Family != null
                && model != null)
            {
                switch (classifier.Family.Value)
                {
                    case (int)GTFamily.UnidriveM:
                    case (int)GTFamily.DigitaxM:

                        switch (model.Voltage)
                        {
                            case 110:
                                voltageCode = 0;
                                break;
                            case 200:
                                voltageCode = 1;
                                break;
                            case 400:
                                voltageCode = 2;
                                break;
                            case 575:
                                voltageCode = 3;
                                break;
                            case 690:
                                voltageCode = 4;
                                break;
                        }

                        break;

                    case (int)GTFamily.DD:

                        switch (model.Voltage)
                        {
                            case 200:
                                voltageCode = 0;
                                break;
                            case 400:
                                voltageCode = 1;
                                break;
                            case 575:
                                voltageCode = 2;
                                break;
                            case 690:
                                voltageCode = 3;
                                break;
                        }
                        break;
                }
            }

            return (uint)voltageCode;

        }

        private static string GetBaseValueString(IModel model, string propertyName)
        {
            // "0.0" is returned when the model has no such property or the property is not an
            // IConstantValueProperty.
            var prop = model.Property(propertyName) as IConstantValueProperty;

            if (prop != null)
            {
                return prop.BaseValue.ToString(CultureInfo.InvariantCulture);
            }

            return "0.0";
        }
        /// <summary>
        /// Reverses GetDeviceVoltageCode. For DD, code 1 gives 400; for UnidriveM or DigitaxM, code
        /// 1 gives 200. Raw headers, unknown families and codes outside each table give 0.
        /// </summary>
        public int ActualVoltage
        {
            get
            {
                int tempVoltageRating = 0;

                if (FileType == RawParameterFileType.Normal)
                {
                    return 0;
                }

                switch (DriveFamily)
                {
                    case (int)GTFamily.DD:
                        switch (VoltageRating)
                        {
                            case 0:
                                tempVoltageRating = 200;
                                break;
                            case 1:
                                tempVoltageRating = 400;
                                break;
                            case 2:
                                tempVoltageRating = 575;
                                break;
                            case 3:
                                tempVoltageRating = 690;
                                break;
                        }
                        break;

                    case (int)GTFamily.UnidriveM:
                    case (int)GTFamily.DigitaxM:

                        switch (VoltageRating)
                        {
                            case 0:
                                tempVoltageRating = 110;
                                break;
                            case 1:
                                tempVoltageRating = 200;
                                break;
                            case 2:
                                tempVoltageRating = 400;
                                break;
                            case 3:
                                tempVoltageRating = 575;
                                break;
                            case 4:
                                tempVoltageRating = 690;
                                break;
                        }

                        break;
                }

                return tempVoltageRating;
            }
        }

        /// <summary>
        /// Returns null for an invalid or raw header. Otherwise the first call builds a
        /// configuration from a copy of this header, since the struct is passed by value, and
        /// caches it. Later calls return the cached object and ignore their arguments.
        /// </summary>
        public IDeviceConfiguration GetDeviceConfiguration(
            IClassifier overridingClassifier = null, IModel overridingModel = null)
        {
            if (!IsValid ||
                FileType == RawParameterFileType.Normal)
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

        public IModel GetModel()
        {
            if (!IsValid ||
                FileType == RawParameterFileType.Normal)
            {
                return null;
            }

            var model = new Model();

            // The heavy-duty rating is read back with 2 decimal places for UnidriveM and DigitaxM
            // and 3 otherwise, the same places FromDevice used to store it. The other two ratings
            // always use 3.
            int ppValue = (DriveFamily == (int)GTFamily.UnidriveM || DriveFamily == (int)GTFamily.DigitaxM) ? 2 : 3;

            model.HDDriveRatedCurrentA = (new PValue(MaximumHeavyDutyRating, ppValue, ValueStatus.NonAbsolute)).ToString(CultureInfo.InvariantCulture);
            model.NDDriveRatedCurrentA = (new PValue(MaximumRatedCurrent, 3, ValueStatus.NonAbsolute)).ToString(CultureInfo.InvariantCulture);
            model.FullScaleCurrentKc = (new PValue(FullScaleCurrent, 3, ValueStatus.NonAbsolute)).ToString(CultureInfo.InvariantCulture);

            // The voltage is decoded from the stored code through ActualVoltage, so an unmapped
            // code yields 0.
            model.Voltage = ActualVoltage;

            return model;
        }

        /// <summary>
        /// Any failure in opening or reading the file, such as a missing file or a stream that ends
        /// inside the header, is swallowed. The result is then a default header whose IsValid is
        /// false. The using block disposes the reader together with its file stream.
        /// </summary>
        public static ParameterFileHeader Read(string path)
        {
            try
            {
                using (var reader = new EndianBinaryReader(File.OpenRead(path)))
                {
                    return Deserialize(reader);
                }
            }
            catch { }

            return new ParameterFileHeader();
        }


        /// <summary>
        /// The reading order defines the layout and must match Serialize. An unknown identifier
        /// consumes four bytes and returns a header with IsValid false, and a raw identifier
        /// consumes only those four bytes too. The padding is skipped with Seek, so the stream must
        /// support seeking. Read passes a big-endian EndianBinaryReader.
        /// </summary>
        public static ParameterFileHeader Deserialize(BinaryReader reader)
        {
            var hdr = new ParameterFileHeader();

            hdr.Identifier = reader.ReadUInt32();
            if (hdr.Identifier == MacroFileId || hdr.Identifier == DiffParFileId)
            {
                hdr.Version = reader.ReadUInt32();
                hdr.DriveMode = reader.ReadUInt32();
                hdr.Cloning = reader.ReadUInt32();
                hdr.MaximumHeavyDutyRating = reader.ReadUInt32();
                hdr.MaximumRatedCurrent = reader.ReadUInt32();
                hdr.FullScaleCurrent = reader.ReadUInt32();
                hdr.VoltageRating = reader.ReadUInt32();
                hdr.DefaultsPreviouslyLoaded = reader.ReadUInt32();
                hdr.DriveDerivative = reader.ReadUInt32();
                hdr.Slot1Id = reader.ReadUInt32();
                hdr.Slot2Id = reader.ReadUInt32();
                hdr.Slot3Id = reader.ReadUInt32();
                hdr.Slot4Id = reader.ReadUInt32();
                hdr.DriveFamily = reader.ReadUInt32();
                reader.BaseStream.Seek(HeaderPadding, SeekOrigin.Current);
                hdr.IsValid = true;
            }
            else if (hdr.Identifier == RawParFileId)
            {
                hdr.IsValid = true;
            }

            return hdr;
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Well he did ask for it")]
        public void Serialize(BinaryWriter writer)
        {
            // A default header fails this check, as does any header from Read that could not be
            // parsed.
            if (!IsValid)
            {
                throw new InvalidOperationException("Header is not valid");
            }

            if (FileType == RawParameterFileType.Normal)
            {
                writer.Write(RawParFileId);
                return;
            }

            // A valid header always holds one of the three known identifiers, so any type other
            // than Macro that reaches this line is a difference file. The fields follow in the
            // order Deserialize reads them, in the byte order of the given writer.
            writer.Write(FileType == RawParameterFileType.Macro ? MacroFileId : DiffParFileId);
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
            // Writes 20 zero bytes, matching the padding Deserialize skips.
            writer.Write(new byte[HeaderPadding]);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "Existing API")]
        public override string ToString()
        {
            if (!IsValid)
            {
                return "Invalid header";
            }

            // In this text, Voltage is the stored code, not the value given by ActualVoltage.
            if (FileType != RawParameterFileType.Normal)
            {
                return string.Format(
                    "Binary File Header: Version={0}, Drive Mode={1}, HeavyDutyRating={2}, Voltage={3}, Family={4}, Derivative={5}, Option1={6}, Option2={7}, Option3={8}, Option4={9}, MaxRatedCurrent={10}, LastDef={11}, Cloning={12}, FileType={13}, FullScaleCurrentKc={14}\r\n",
                    this.Version, this.DriveMode, this.MaximumHeavyDutyRating,
                    this.VoltageRating, this.DriveFamily, this.DriveDerivative, this.Slot1Id,
                    this.Slot2Id, this.Slot3Id, this.Slot4Id, this.MaximumRatedCurrent,
                    this.DefaultsPreviouslyLoaded, this.Cloning, this.FileType == RawParameterFileType.Macro ? "Macro(MAC)" : "DefaultDiffs(PAR)", this.FullScaleCurrent);
            }

            return "Binary File Header: Type=Raw(RPF)\n";
        }
    }

}
